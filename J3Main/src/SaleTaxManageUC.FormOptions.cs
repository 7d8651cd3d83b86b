/*
 * Sets up the sale tax form from a caller's arguments and switches its layout between the two
 * modes chosen by rdoRePrn_Take and rdoRePrn_Stand. SetResult restores the saved grid view and
 * stores the keys it is given, then takes one of three paths: store the dates and stop, run the
 * Stand-mode setup in SetResultNoFirst, or force Take mode, query, select every row and optionally
 * print. Set_Form is the shared layout step for both modes. Each option radio handler saves its
 * state to m_cfgForm and then raises btnQuery's Click so the results refresh. PrnTaxNO picks the
 * multi or single print routine from a config DB flag.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using J3Main.Modules;
using MjLib;
using MjWpfControls;

namespace J3Main
{
    /// <summary>
    /// SaleTaxManage.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SaleTaxManageUC : MdiChildCommon
    {
        public void SetResult(int iSaleMastNO = -1, int iMidx = -1, bool bPrnResult = false , bool bImmdYn = false ,bool bPressPrintBtn = true ,string sCcode = "" ,string sCompName=""
                                , bool bPanelYn = false ,string _sPaDate = "" ,string _ePaDate = "")
        {
            // Restores the grid view saved in m_cfgForm by comparing each value with the text of
            // true.ToString(). The first key found in this order wins. If none is saved as true,
            // no grid radio is changed here.
            if (m_cfgForm.GetValue("rdoGrid_Sum", false.ToString()) == true.ToString())
            {
                this.rdoGrid_Sum.IsChecked = true;
            }
            else if (m_cfgForm.GetValue("rdoGrid_Detail", false.ToString()) == true.ToString())
            {
                this.rdoGrid_Detail.IsChecked = true;
            }
            else if (m_cfgForm.GetValue("rdoGrid_Product", false.ToString()) == true.ToString())
            {
                this.rdoGrid_Product.IsChecked = true;
            }
            else if (m_cfgForm.GetValue("rdoGrid_Dealnum", false.ToString()) == true.ToString())
            {
                this.rdoGrid_Dealnum.IsChecked = true;
            }
            else if (m_cfgForm.GetValue("rdoGrid_DealnumSum", false.ToString()) == true.ToString())
            {
                this.rdoGrid_DealnumSum.IsChecked = true;
            }

            // The keys are stored before any branch, so the deferred, panel and print paths all
            // see them. m_SaleMastUpdateNo starts out equal to m_SaleMastNO, and both default to
            // -1.
            m_key_code = iMidx;
            this.m_SaleMastNO = iSaleMastNO;
            this.m_SaleMastUpdateNo = m_SaleMastNO;
            // An empty code leaves the customer box as it is.
            if (sCcode != "")
            {
                this.fbCustomers.SetTextCode(sCcode, sCompName);
            }

            if (bPrnResult == false)
            {
                m_sPaDate = _sPaDate;
                m_ePaDate = _ePaDate;

                // Only the start date is tested for emptiness, so whenever _sPaDate is given,
                // _ePaDate must also be a string that DateTime.Parse accepts.
                if (m_sPaDate != string.Empty)
                {
                    this.dtpDate.SelectedDate1 = DateTime.Parse(m_sPaDate);
                    this.dtpDate.SelectedDate2 = DateTime.Parse(m_ePaDate);
                }
                // The panel path runs the Stand-mode setup at once and then clears the stored
                // dates, so a later call does not reuse them.
                if (bPanelYn == true)
                {
                    SetResultNoFirst(bPressPrintBtn);
                    m_sPaDate = string.Empty;
                    m_ePaDate = string.Empty;
                    return;
                }
                // On this path no query runs. Only m_bSetResultFirstYn is set before returning.
                m_bSetResultFirstYn = true;
                return;
            }

            // Checking the radio from code does not raise its Click event, so rdoRePrn_Take_Click
            // does not run. The two config keys are therefore written here by hand, and Set_Form
            // is called directly to apply the Take layout.
            this.rdoRePrn_Take.IsChecked = true;
            m_cfgForm.SetValue("rdoRePrn_Stand", "False");
            m_cfgForm.SetValue("rdoRePrn_Take", "True");
            Set_Form();
            // bImmdYn chooses the bill type radio. The random choice also sets isImmdYn, matching
            // what rdoBill_Random_Click would do.
            if (bImmdYn == true)
            {
                this.rdoBill_Random.IsChecked = true;   //무작위 발행
                isImmdYn = true;
            }
            else
            {
                this.rdoBill_General.IsChecked = true;
            }
            // The handler is detached while the index is reset to 0, so
            // cmbInputTypeShop_SelectionChanged does not fire. The config value is then written to
            // match the new index.
            this.cmbInputTypeShop.SelectionChanged -= cmbInputTypeShop_SelectionChanged;
            this.cmbInputTypeShop.SelectedIndex = 0;
            this.cmbInputTypeShop.SelectionChanged += cmbInputTypeShop_SelectionChanged;
            m_cfgForm.SetValue("매출세금계산서_쇼핑몰자료검색입력구분", "0");
            // RaiseEvent with Button.ClickEvent runs btnQuery's Click handlers at once, as if the
            // user had clicked. The rows it loads into dataGrid1 are then all selected.
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
            this.dataGrid1.BeginSelection();
            this.dataGrid1.SelectAll();
            this.dataGrid1.EndSelection();

            // Printing is simulated the same way, and it works on the rows just selected.
            if (bPressPrintBtn == true)
            {
                btnPrint.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
            }
            this.Focus();
        }
        //판넬에서 바로 들어온 경우 자동발행 체크
        private void SetResultNoFirst(bool bPressPrintBtn = true)
        {
            // Forces Stand mode and writes the matching config keys, because setting IsChecked
            // does not run rdoRePrn_Stand_Click. Set_Form may itself call SetStartSerial,
            // depending on the saved chkAutoSn value.
            this.rdoRePrn_Stand.IsChecked = true;
            m_cfgForm.SetValue("rdoRePrn_Stand", "True");
            m_cfgForm.SetValue("rdoRePrn_Take", "False");
            Set_Form();

            // With automatic numbering checked, the three number boxes are set to "0". Otherwise
            // the starting serial numbers are filled in by SetStartSerial.
            if (this.chkAutoSn.IsChecked == true)
            {
                this.txtTaxSn.Text = "0";
                this.txtBookNo.Text = "0";
                this.txtIsueNo.Text = "0";
            }
            else
            {
                SetStartSerial();
            }

            // The handler is detached while the index is reset, so no selection-changed query
            // runs. The config value is kept in step with the new index.
            this.cmbInputTypeShop.SelectionChanged -= cmbInputTypeShop_SelectionChanged;
            this.cmbInputTypeShop.SelectedIndex = 0;
            this.cmbInputTypeShop.SelectionChanged += cmbInputTypeShop_SelectionChanged;
            m_cfgForm.SetValue("매출세금계산서_쇼핑몰자료검색입력구분", "0");
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
            this.dataGrid1.BeginSelection();
            this.dataGrid1.SelectAll();
            this.dataGrid1.EndSelection();
            // Unlike SetResult, this path also selects every row of dataGrid1_Select after the
            // query.
            this.dataGrid1_Select.BeginSelection();
            this.dataGrid1_Select.SelectAll();
            this.dataGrid1_Select.EndSelection();

            // Print is raised only if the query left rows in m_dtTable_Select. With an empty table
            // the form just takes focus.
            if (bPressPrintBtn == true && m_dtTable_Select.Rows.Count > 0)
            {
                btnPrint.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
            }
            this.Focus();
        }
        private void rdoRePrn_Take_Click(object sender, RoutedEventArgs e)
        {
            // Saves this radio's state and the opposite value for the Stand key, so the two keys
            // always hold opposite values. The layout is then reapplied and the query rerun.
            m_cfgForm.SetValue("rdoRePrn_Take", this.rdoRePrn_Take.IsChecked.ToString());
            if (this.rdoRePrn_Take.IsChecked == true)
            {
                m_cfgForm.SetValue("rdoRePrn_Stand", "False");
            }
            else
            {
                m_cfgForm.SetValue("rdoRePrn_Stand", "True");
            }
            Set_Form();
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
        }

        private void rdoRePrn_Stand_Click(object sender, RoutedEventArgs e)
        {
            // Mirror of rdoRePrn_Take_Click: saves Stand's state and the opposite value for Take,
            // then reapplies the layout and queries.
            m_cfgForm.SetValue("rdoRePrn_Stand", this.rdoRePrn_Stand.IsChecked.ToString());
            if (this.rdoRePrn_Stand.IsChecked == true)
            {
                m_cfgForm.SetValue("rdoRePrn_Take", "False");
            }
            else
            {
                m_cfgForm.SetValue("rdoRePrn_Take", "True");
            }
            Set_Form();
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
        }

        private void Set_Form()
        {
            // A single local is reused for each combo index read from config.
            int m_SelectedIndex = 0;
            // Parses "1*" as a star height that takes all remaining space, and "0" as a zero pixel
            // height.
            GridLengthConverter gridLengthConvert = new GridLengthConverter();

            // Take mode gives all the height to rdf_1, collapses rdf_2 to zero, and paints the
            // panel with the BizMode.BUY background.
            if (this.rdoRePrn_Take.IsChecked == true)
            {
                rdf_1.Height = (GridLength)gridLengthConvert.ConvertFromString("1*");
                rdf_2.Height = (GridLength)gridLengthConvert.ConvertFromString("0");

                ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.BUY, true);

                // The option radios copy the mode radio's Foreground, so their text colour follows
                // the active mode.
                this.rdoBill_General.Foreground = this.rdoRePrn_Take.Foreground;
                this.rdoBill_Random.Foreground = this.rdoRePrn_Take.Foreground;

                this.rdoVat_Total.Foreground = this.rdoRePrn_Take.Foreground;
                this.rdoVat_Tax.Foreground = this.rdoRePrn_Take.Foreground;
                this.rdoVat_Free.Foreground = this.rdoRePrn_Take.Foreground;
                this.rdoVat_Zero.Foreground = this.rdoRePrn_Take.Foreground;

                this.rdoPrnType_Sum.Foreground = this.rdoRePrn_Take.Foreground;
                this.rdoPrnType_Detail.Foreground = this.rdoRePrn_Take.Foreground;
                this.rdoPrnType_Product.Foreground = this.rdoRePrn_Take.Foreground;
                this.rdoPrnType_Dealnum.Foreground = this.rdoRePrn_Take.Foreground;

                // In Take mode the bill, card and publish choices, the duplicate check, delete and
                // office are enabled. The zero-skip combo and the print type radios are disabled.
                this.rdoBill_General.IsEnabled = true;
                this.rdoBill_Random.IsEnabled = true;
                this.cmbCardType.IsEnabled = true;
                this.cmbPublishType.IsEnabled = true;

                this.btnDupCheck.IsEnabled = true;
                this.cmb0Skip.IsEnabled = false;

                this.rdoPrnType_Sum.IsEnabled = false;
                this.rdoPrnType_Detail.IsEnabled = false;
                this.rdoPrnType_Product.IsEnabled = false;
                this.rdoPrnType_Dealnum.IsEnabled = false;

                // Hidden keeps chkAutoSn's layout space while the serial inputs are disabled.
                this.chkAutoSn.Visibility = Visibility.Hidden;
                this.txtTaxSn.IsEnabled = false;
                this.txtBookNo.IsEnabled = false;
                this.txtIsueNo.IsEnabled = false;
                this.btnDel.IsEnabled = true;
                this.cmbOffice.IsEnabled = true;

                // The account combo and its panel are set only under an accounting licence. The
                // saved index falls back to 0 when the text is not an integer, for example "abc"
                // gives 0.
                if (GVar.License.IsAcntLicensed == true)
                {
                    dck_Acnt_Take.Visibility = Visibility.Visible;
                    if (!int.TryParse(m_cfgForm.GetValue("회계반영여부_내역", "0"), out m_SelectedIndex))
                    {
                        m_SelectedIndex = 0;
                    }
                    cmbAcntType_Take.SelectedIndex = m_SelectedIndex;
                }

                dck_Acnt_Stand.Visibility = Visibility.Hidden;

                dck_SOrder.Visibility = Visibility.Hidden;
                dck_POrder.Visibility = Visibility.Visible;

                dck_Taxptype_Take.Visibility = Visibility.Visible;
                dck_Taxptype_Stand.Visibility = Visibility.Hidden;

                dck_HideData.Visibility = Visibility.Visible;
                // The hidden-data option is always shown in Take mode. Its saved index falls back
                // to 0 the same way.
                if (!int.TryParse(m_cfgForm.GetValue("세금계산서_숨김자료조건변경", "0"), out m_SelectedIndex))
                {
                    m_SelectedIndex = 0;
                }
                cmbHideData.SelectedIndex = m_SelectedIndex;
            }

            // This is a separate if rather than an else. If neither mode radio is checked,
            // Set_Form changes nothing.
            if (this.rdoRePrn_Stand.IsChecked == true)
            {
                // m_ChangeOcodeSearchYn is cleared around the assignment of the user's office
                // code. It is then set to true regardless of its earlier value.
                m_ChangeOcodeSearchYn = false;
                this.cmbOffice.SelectedValue = GVar.LoginUser.OfficeCode;
                m_ChangeOcodeSearchYn = true;

                // The automatic numbering checkbox is restored from config, where a missing value
                // counts as "False". When unchecked, the starting serial numbers are filled in.
                if (m_cfgForm.GetValue("chkAutoSn", "False") == "False")
                {
                    this.chkAutoSn.IsChecked = false;
                    SetStartSerial();
                }
                else
                {
                    this.chkAutoSn.IsChecked = true;
                }

                // The number boxes are editable only when automatic numbering is off. IsChecked
                // was just given a non-null value, so the bool cast succeeds.
                this.txtTaxSn.IsEnabled = !(bool)this.chkAutoSn.IsChecked;
                this.txtBookNo.IsEnabled = !(bool)this.chkAutoSn.IsChecked;
                this.txtIsueNo.IsEnabled = !(bool)this.chkAutoSn.IsChecked;

                // The two rows swap relative to Take mode: rdf_2 takes all the height and the
                // panel gets the BizMode.SALE background.
                rdf_1.Height = (GridLength)gridLengthConvert.ConvertFromString("0");
                rdf_2.Height = (GridLength)gridLengthConvert.ConvertFromString("1*");

                ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.SALE, true);

                this.rdoBill_General.Foreground = this.rdoRePrn_Stand.Foreground;
                this.rdoBill_Random.Foreground = this.rdoRePrn_Stand.Foreground;

                this.rdoVat_Total.Foreground = this.rdoRePrn_Stand.Foreground;
                this.rdoVat_Tax.Foreground = this.rdoRePrn_Stand.Foreground;
                this.rdoVat_Free.Foreground = this.rdoRePrn_Stand.Foreground;
                this.rdoVat_Zero.Foreground = this.rdoRePrn_Stand.Foreground;

                this.rdoPrnType_Sum.Foreground = this.rdoRePrn_Stand.Foreground;
                this.rdoPrnType_Detail.Foreground = this.rdoRePrn_Stand.Foreground;
                this.rdoPrnType_Product.Foreground = this.rdoRePrn_Stand.Foreground;
                this.rdoPrnType_Dealnum.Foreground = this.rdoRePrn_Stand.Foreground;

                // The enabled states are the reverse of Take mode. Here the print type radios and
                // the zero-skip combo are usable, while the bill, card, publish, duplicate-check,
                // delete and office controls are not.
                this.rdoBill_General.IsEnabled = false;
                this.rdoBill_Random.IsEnabled = false;
                this.cmbCardType.IsEnabled = false;
                this.cmbPublishType.IsEnabled = false;

                this.btnDupCheck.IsEnabled = false;
                this.cmb0Skip.IsEnabled = true;

                this.rdoPrnType_Sum.IsEnabled = true;
                this.rdoPrnType_Detail.IsEnabled = true;
                this.rdoPrnType_Product.IsEnabled = true;
                this.rdoPrnType_Dealnum.IsEnabled = true;

                this.chkAutoSn.Visibility = Visibility.Visible;
                this.txtTaxSn.IsEnabled = !(bool)this.chkAutoSn.IsChecked;
                this.txtBookNo.IsEnabled = !(bool)this.chkAutoSn.IsChecked;
                this.txtIsueNo.IsEnabled = !(bool)this.chkAutoSn.IsChecked;
                this.btnDel.IsEnabled = false;

                this.cmbOffice.IsEnabled = false;

                dck_Acnt_Take.Visibility = Visibility.Hidden;

                // The index is reset to 0 first, so without a licence cmbAcntType_Stand still gets
                // index 0. The Take branch, by contrast, leaves its combo untouched when
                // unlicensed.
                m_SelectedIndex = 0;
                if (GVar.License.IsAcntLicensed == true)
                {
                    dck_Acnt_Stand.Visibility = Visibility.Visible;
                    if (!int.TryParse(m_cfgForm.GetValue("회계반영여부_대기", "0"), out m_SelectedIndex))
                    {
                        m_SelectedIndex = 0;
                    }
                }
                cmbAcntType_Stand.SelectedIndex = m_SelectedIndex;

                dck_SOrder.Visibility = Visibility.Visible;
                dck_POrder.Visibility = Visibility.Hidden;

                // The office value is parsed with int.Parse, so it must hold an integer. When it
                // differs from the customer search's office, for example 1 against 2, the search
                // is rebound to that office in SALE mode and the chosen customer is cleared with
                // DBNull.
                if (m_parm_cust.Ocode != int.Parse(this.cmbOffice.SelectedValue.ToString()))
                {
                    m_parm_cust.Ocode = int.Parse(this.cmbOffice.SelectedValue.ToString());
                    m_parm_cust.BizMode = BizMode.SALE;
                    this.fbCustomers.Parms = m_parm_cust;
                    this.fbCustomers.SetTextCode(DBNull.Value, DBNull.Value);
                }

                dck_Taxptype_Take.Visibility = Visibility.Hidden;
                dck_Taxptype_Stand.Visibility = Visibility.Visible;
                
                dck_HideData.Visibility = Visibility.Hidden;
            }
        }

        private void rdoBill_General_Click(object sender, RoutedEventArgs e)
        {
            // Only this radio's own key is written. Then isImmdYn is set to false and the query is
            // rerun.
            m_cfgForm.SetValue("rdoBill_General", this.rdoBill_General.IsChecked.ToString());
            isImmdYn = false;
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
        }

        private void rdoBill_Random_Click(object sender, RoutedEventArgs e)
        {
            // Only this radio's own key is written. Then isImmdYn is set to true and the query is
            // rerun.
            m_cfgForm.SetValue("rdoBill_Random", this.rdoBill_Random.IsChecked.ToString());
            isImmdYn = true;
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
        }

        private void rdoVat_Total_Click(object sender, RoutedEventArgs e)
        {
            // Each VAT radio saves only its own key and then reruns the query.
            m_cfgForm.SetValue("rdoVat_Total", this.rdoVat_Total.IsChecked.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
        }

        private void rdoVat_Tax_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("rdoVat_Tax", this.rdoVat_Tax.IsChecked.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
        }

        private void rdoVat_Free_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("rdoVat_Free", this.rdoVat_Free.IsChecked.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
        }

        private void rdoVat_Zero_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("rdoVat_Zero", this.rdoVat_Zero.IsChecked.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
        }

        private void rdoPrnType_Sum_Click(object sender, RoutedEventArgs e)
        {
            // Each print type radio saves only its own key and then reruns the query.
            m_cfgForm.SetValue("rdoPrnType_Sum", this.rdoPrnType_Sum.IsChecked.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
        }

        private void rdoPrnType_Detail_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("rdoPrnType_Detail", this.rdoPrnType_Detail.IsChecked.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
        }

        private void rdoPrnType_Product_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("rdoPrnType_Product", this.rdoPrnType_Product.IsChecked.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
        }

        private void rdoPrnType_Dealnum_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("rdoPrnType_Dealnum", this.rdoPrnType_Dealnum.IsChecked.ToString());
            // SetRdoGridNum reads the rdoGrid radios, not the print type radios. Calling it here
            // re-saves the current grid view and reapplies its visibility before the query.
            SetRdoGridNum();
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
        }

        private void rdoGrid_Sum_Click(object sender, RoutedEventArgs e)
        {
            // Grid view radios save their state through SetRdoGridNum rather than their own key,
            // and then rerun the query.
            SetRdoGridNum();
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
        }

        private void rdoGrid_Detail_Click(object sender, RoutedEventArgs e)
        {
            SetRdoGridNum();
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
        }

        private void rdoGrid_Product_Click(object sender, RoutedEventArgs e)
        {
            SetRdoGridNum();
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
        }

        private void rdoGrid_Dealnum_Click(object sender, RoutedEventArgs e)
        {
            SetRdoGridNum();
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
        }

        private void SetRdoGridNum()
        {
            // Writes "True" for the first checked grid radio in this order and "False" for the
            // other four, which are the keys SetResult reads back. If none is checked, nothing is
            // written.
            if (rdoGrid_Sum.IsChecked == true)
            {
                searchLimitBox.Visibility = Visibility.Visible;
                // Only the summary view writes "vattype". The other branches leave it untouched.
                m_cfgForm.SetValue("vattype", "True");
                m_cfgForm.SetValue("rdoGrid_Sum", "True");
                m_cfgForm.SetValue("rdoGrid_Detail", "False");
                m_cfgForm.SetValue("rdoGrid_Product", "False");
                m_cfgForm.SetValue("rdoGrid_Dealnum", "False");
                m_cfgForm.SetValue("rdoGrid_DealnumSum", "False");
                this.chkViewR.Visibility = Visibility.Hidden;
                // dpSelectAllReceive is touched only when the addon config flag is set. The
                // summary, detail and product views hide it.
                if (GVar.ConfigDB.AddonZalletra563Yn)
                {
                    this.dpSelectAllReceive.Visibility = Visibility.Hidden;
                }

                // The amount-exclusion box appears only in the summary view, and only for the two
                // database user names listed here.
                if(GVar.Db.DbUser == "shopuser01" || GVar.Db.DbUser == "shopuser02")
                {
                    this.grAmtExcept.Visibility = Visibility.Visible;
                }
                else
                {
                    this.grAmtExcept.Visibility = Visibility.Hidden;
                }
            }
            else if (rdoGrid_Detail.IsChecked == true)
            {
                searchLimitBox.Visibility = Visibility.Hidden;

                m_cfgForm.SetValue("rdoGrid_Sum", "False");
                m_cfgForm.SetValue("rdoGrid_Detail", "True");
                m_cfgForm.SetValue("rdoGrid_Product", "False");
                m_cfgForm.SetValue("rdoGrid_Dealnum", "False");
                m_cfgForm.SetValue("rdoGrid_DealnumSum", "False");
                this.chkViewR.Visibility = Visibility.Hidden;
                if (GVar.ConfigDB.AddonZalletra563Yn)
                {
                    this.dpSelectAllReceive.Visibility = Visibility.Hidden;
                }

                this.grAmtExcept.Visibility = Visibility.Hidden;
            }
            else if (rdoGrid_Product.IsChecked == true)
            {
                searchLimitBox.Visibility = Visibility.Hidden;

                m_cfgForm.SetValue("rdoGrid_Sum", "False");
                m_cfgForm.SetValue("rdoGrid_Detail", "False");
                m_cfgForm.SetValue("rdoGrid_Product", "True");
                m_cfgForm.SetValue("rdoGrid_Dealnum", "False");
                m_cfgForm.SetValue("rdoGrid_DealnumSum", "False");
                this.chkViewR.Visibility = System.Windows.Visibility.Hidden;
                if (GVar.ConfigDB.AddonZalletra563Yn)
                {
                    this.dpSelectAllReceive.Visibility = Visibility.Hidden;
                }

                this.grAmtExcept.Visibility = Visibility.Hidden;
            }
            else if(rdoGrid_Dealnum.IsChecked == true)
            {
                searchLimitBox.Visibility = Visibility.Hidden;

                m_cfgForm.SetValue("rdoGrid_Sum", "False");
                m_cfgForm.SetValue("rdoGrid_Detail", "False");
                m_cfgForm.SetValue("rdoGrid_Product", "False");
                m_cfgForm.SetValue("rdoGrid_Dealnum", "True");
                m_cfgForm.SetValue("rdoGrid_DealnumSum", "False");
                // The deal number views show chkViewR. With the addon, dpSelectAllReceive is
                // Visible when chkViewR is checked and Collapsed otherwise, so it gives up its
                // layout space.
                this.chkViewR.Visibility = Visibility.Visible;
                if (GVar.ConfigDB.AddonZalletra563Yn)
                {
                    this.dpSelectAllReceive.Visibility = this.chkViewR.IsChecked == true ? Visibility.Visible : Visibility.Collapsed;
                }

                this.grAmtExcept.Visibility = Visibility.Hidden;
            }
            else if(rdoGrid_DealnumSum.IsChecked == true)
            {
                searchLimitBox.Visibility = Visibility.Hidden;

                m_cfgForm.SetValue("rdoGrid_Sum", "False");
                m_cfgForm.SetValue("rdoGrid_Detail", "False");
                m_cfgForm.SetValue("rdoGrid_Product", "False");
                m_cfgForm.SetValue("rdoGrid_Dealnum", "False");
                m_cfgForm.SetValue("rdoGrid_DealnumSum", "True");
                this.chkViewR.Visibility = Visibility.Visible;
                if (GVar.ConfigDB.AddonZalletra563Yn)
                {
                    this.dpSelectAllReceive.Visibility = this.chkViewR.IsChecked == true ? Visibility.Visible : Visibility.Collapsed;
                }

                this.grAmtExcept.Visibility = Visibility.Hidden;
            }
        }

        private void btn_GridSum_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btn_GridDetail_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btn_GridProduct_Click(object sender, RoutedEventArgs e)
        {
        }

        private void Delete_Selected()
        {
            string sMkeys = string.Empty;
            int i=0;

            // Nothing is selected, so nothing is deleted.
            if (dataGrid1_Select.SelectedItems.Count == 0)
            {
                return;
            }
            // Joins the selected rows' mkey values with commas and no trailing comma, by comparing
            // the counter with the selection count. For example, keys 5 and 9 give "5,9", which
            // splits into "5" and "9". All keys are gathered before any row is deleted.
            foreach (DataRowView _DataRowView in dataGrid1_Select.SelectedItems)
            {
                i ++;
                if (i == dataGrid1_Select.SelectedItems.Count)
                {
                    sMkeys += string.Format("{0}", _DataRowView.Row["mkey"].ToString());
                }
                else
                {
                    sMkeys += string.Format("{0},", _DataRowView.Row["mkey"].ToString());
                }
            }
            string[] key_Val = sMkeys.Split(',');
            for (int j = 0; j < key_Val.Length; j++)
            {
                // m_bSelectSumViewYn is false during each row deletion from m_dtTable_Select and
                // true again after it.
                m_bSelectSumViewYn = false;
                GVar.Db.DataRowDelete(m_dtTable_Select, key_Val[j]);
                m_bSelectSumViewYn = true;
            }
        }

        private bool PrnTaxNO(bool bDelLine = true)
        {
            bool fResult = false;
            // The flag is reset on every call, so it is true only when the multi routine is
            // chosen.
            m_MutilUseYn = false;

            // The config DB value defaults to true.ToString(), so a missing setting chooses
            // PrnTaxNO_Mutil. Any other saved text selects PrnTaxNO_Single. bDelLine is passed
            // through, and the chosen routine's result is returned.
            if (GVar.ConfigDB.GetValue("세금계산서회계자동생성(매출)", true.ToString()) == true.ToString())
            {
                m_MutilUseYn = true;
                fResult = PrnTaxNO_Mutil(bDelLine);
            }
            else
            {
                fResult = PrnTaxNO_Single(bDelLine);
            }

            return fResult;
        }
    }
    
}
