/*
 * A WPF dialog that shows a customer's point balance for one payment and lets the operator adjust
 * the cash and card save rates, the points saved and the points used. Ccode, m_iPointIndex,
 * m_dAmount, m_bCashSaveYn and m_dCashReceipt are public and are read during load and save, so
 * they must be set before the window loads. On load the rates are read from the database and
 * editing is switched on. After that, each rate edit recomputes the saved points, and every point
 * edit recomputes the usable and remaining balances. Save writes only changed rates back to the
 * customers table, logs each change, and closes with a true result.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Text.RegularExpressions;
using MjLib;
using System.Windows.Controls.Primitives;

namespace J3Main
{
    public partial class RecvPayPointWindow : Window
    {
        /// <summary>
        /// Per-window user configuration, fetched in the constructor and handed to the shared load
        /// and closing helpers.
        /// </summary>
        IConfigManager m_cfgForm;

        public int Ccode { get; set; }
        public int m_iPointIndex { get; set; }

        /// <summary>
        /// Gate for CalPoint and CalSavePoint. It stays false until Window_Loaded has filled the
        /// rate boxes, so TextChanged events raised while the boxes are populated recompute nothing
        /// and show no warnings.
        /// </summary>
        bool m_bEditModeYn;

        public bool m_bCashSaveYn;
        public double m_dAmount { get; set; }

        /// <summary>
        /// Rates as loaded from the database. btnSave_Click compares the edited rates against these
        /// and logs them as the old values. They stay 0 when the point type is not POINT.
        /// </summary>
        double m_dPointCash;
        double m_dPointCard;

        /// <summary>
        /// Upper limit on used points, applied only when m_bCashSaveYn is set and this value is
        /// positive.
        /// </summary>
        public double m_dCashReceipt;
        public double m_dPreSavePoint;
        public double m_dPreUsePoint;

        #region < Constructor > ======================================================================
        public RecvPayPointWindow()
        {
            m_bEditModeYn = false;
            InitializeComponent();

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
        }
        #endregion

        #region < Event Handler > ====================================================================

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load check fails, the window closes before any point state is set.
            if (false == GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                this.Close();
                return;
            }

            m_dPointCash = 0;
            m_dPointCard = 0;

            // Order matters here: SetSaveRate fills the rate boxes while editing is still off, so
            // their handlers return early. CalPoint then runs once with editing on. CalSavePoint
            // is not called, so txtSave_Point keeps the value it already had.
            SetSaveRate();
            m_bEditModeYn = true;
            // Commas are stripped so a grouped figure such as "1,200" reads as 1200.
            m_dPreUsePoint = GMod.ConvertToDouble(txtUse_Point.Text.Replace(",", ""));
            CalPoint();

            //2016-07-05 포인트수정권한 적용
            if(GVar.Auth.PointEditLimit == true)
            {
                // These permission limits are applied after SetSaveRate, which has already
                // disabled the same boxes for non-POINT types.
                txtPtPct_Cash.IsEnabled = false;
                txtPtPct_Credit.IsEnabled = false;
            }
            if(GVar.Auth.SavePointEditLimit == true)
            {
                txtSave_Point.IsEnabled = false;
            }
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Plain F2 acts as the save button, and marking the event handled keeps the key from
            // reaching the focused control.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                J3Main.Modules.ControlsUtil.PerformClick(this.btnSave);
                e.Handled = true;
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            string sSql = string.Empty;

            // Only the POINT type persists rates; every other type simply closes with a true
            // result.
            if (m_iPointIndex == (int)(Common.POINTTYPE.POINT))
            {
                double dPointCash = 0;
                double dPointCard = 0;
                // If either rate is not a number, nothing is saved and the dialog stays open.
                if (!double.TryParse(txtPtPct_Cash.Text.ToString(), out dPointCash) || !double.TryParse(txtPtPct_Credit.Text.ToString(), out dPointCard))
                    return;

                // An unchanged rate issues no update and writes no log row.
                if (dPointCash != m_dPointCash)
                {
                    sSql = "update customers set pt_cash = " + dPointCash.ToString() + " where code = " + Ccode.ToString();
                    GVar.Db.ExecuteNonQuery(sSql);
                    // The update has already run at this point, so a logging failure only shows a
                    // notice and the new rate stays stored.
                    try
                    {
                        J3Main.DbObject.CustomersTable.WriteUpdatedLogRow("현금적립율", m_dPointCash.ToString(), dPointCash.ToString(), Ccode.ToString(), "적립율 변경");
                    }
                    catch (Exception)
                    {
                        MsgBox.ShowInformation("거래처 수정로그 작성에 실패하였습니다.", "");
                    }
                }
                if (dPointCard != m_dPointCard)
                {
                    sSql = "update customers set pt_card = " + dPointCard.ToString() + " where code = " + Ccode.ToString();
                    GVar.Db.ExecuteNonQuery(sSql);
                    try
                    {
                        J3Main.DbObject.CustomersTable.WriteUpdatedLogRow("카드적립율", m_dPointCard.ToString(), dPointCard.ToString(), Ccode.ToString(), "적립율 변경");
                    }
                    catch (Exception)
                    {
                        MsgBox.ShowInformation("거래처 수정로그 작성에 실패하였습니다.", "");
                    }
                }
            }

            DialogResult = true;
        }
        #endregion

        #region < Private Method >

        /// <summary>
        /// Loads the customer's rates for the POINT type. For other types it zeroes and locks the
        /// rate and save boxes, and shows a message that depends on whether the type is
        /// CARD_PAYMENT.
        /// </summary>
        void SetSaveRate()
        {
            double dPointCash = 0;
            double dPointCard = 0;

            if (m_iPointIndex == (int)(Common.POINTTYPE.POINT))
            {
                J3Main.DbObject.PointEditTable.GetCustomerPointRate(GVar.Db, Ccode,
                                                                            out dPointCash,
                                                                            out dPointCard);

                m_dPointCash = dPointCash;
                m_dPointCard = dPointCard;

                txtPtPct_Cash.Text = dPointCash.ToString();
                txtPtPct_Credit.Text = dPointCard.ToString();
            }
            else
            {
                txtPtPct_Cash.Text = "0";
                txtPtPct_Credit.Text = "0";

                txtPtPct_Cash.IsEnabled = false;
                txtPtPct_Credit.IsEnabled = false;
                txtSave_Point.IsEnabled = false;
                dckPointMsg.Visibility = Visibility.Visible;

                if (m_iPointIndex == (int)(Common.POINTTYPE.CARD_PAYMENT))
                {
                    labPointMsg.Content = J3Main.Properties.Resources.Str08013;
                } 
                else
                {
                    labPointMsg.Content = J3Main.Properties.Resources.Str08012;
                }  
            }


        }

        /// <summary>
        /// Computes usable = previous − used and remaining = previous + saved − used. For example,
        /// previous 5000, saved 300 and used 1200 give usable 3800 and remaining 4100.
        /// </summary>
        void CalPoint()
        {
            if (!m_bEditModeYn)
                return;

            double pt_cash = 0;
            double pt_card = 0;
            double prev_point = 0;
            double save_point = 0;
            double use_point = 0;
            double use_ablepoint = 0;
            double remain_point = 0;

            // Removing every non-digit checks that the text holds at least one digit. Text such as
            // "-" or "." is skipped, so that value stays 0.
            if (txtPtPct_Cash.Text != "" && Regex.Replace(txtPtPct_Cash.Text, @"\D", "") != "")
                double.TryParse(txtPtPct_Cash.Text.ToString(), out pt_cash);

            if (txtPtPct_Credit.Text != "" && Regex.Replace(txtPtPct_Credit.Text, @"\D", "") != "")
                double.TryParse(txtPtPct_Credit.Text.ToString(), out pt_card);

            if (Regex.Replace(txtPrev_Point.Text, @"\D", "") != "")
                prev_point = double.Parse(txtPrev_Point.Text.ToString());

            if (txtSave_Point.Text != "" && Regex.Replace(txtSave_Point.Text, @"\D", "") != "")
                save_point = double.Parse(txtSave_Point.Text.ToString());


            if (txtUse_Point.Text != "" && Regex.Replace(txtUse_Point.Text, @"\D", "") != "")
                use_point = double.Parse(txtUse_Point.Text.ToString());


            use_ablepoint = prev_point - use_point;
            // When more points are used than were held, the message shows the previous balance.
            // Resetting the box to "0" raises TextChanged, and CalPoint runs again with zero used.
            if (use_ablepoint < 0)
            {
                MessageBox.Show(J3Main.Properties.Resources.Str06149 + "\n\n" + J3Main.Properties.Resources.Str03172 + " " + string.Format("{0:#,##0}", prev_point), J3Main.Properties.Resources.Str01055);
                txtUse_Point.Text = "0";
                txtUse_Point.Focus();
                return;
            }

            //2016-12-22 포인트사용창 오류
            if (m_bCashSaveYn && m_dCashReceipt > 0 && use_point > m_dCashReceipt)
            {
                MessageBox.Show(J3Main.Properties.Resources.Str06149 + "\n\n" + J3Main.Properties.Resources.Str03172 + " " + string.Format("{0:#,##0}", m_dCashReceipt), J3Main.Properties.Resources.Str01055);
                txtUse_Point.Text = "0";
                txtUse_Point.Focus();
                return;
            }

            remain_point = (prev_point + save_point - use_point);

            txtRemain_Point.Text = remain_point.ToString();
            txtUseAbled_Point.Text = use_ablepoint.ToString();
        }

        /// <summary>
        /// CalSavePoint rewrites txtSave_Point, whose own handler already calls CalPoint. The
        /// explicit call here then recomputes the balances a second time.
        /// </summary>
        private void txtPtPct_Cash_TextChanged(object sender, TextChangedEventArgs e)
        {
            CalSavePoint();
            CalPoint();
        }

        private void txtPtPct_Credit_TextChanged(object sender, TextChangedEventArgs e)
        {
            CalSavePoint();
            CalPoint();
        }

        private void txtSave_Point_TextChanged(object sender, TextChangedEventArgs e)
        {
            CalPoint();
        }

        private void txtUse_Point_TextChanged(object sender, TextChangedEventArgs e)
        {
            CalPoint();
        }

        /// <summary>
        /// Saved points = amount × rate / 100, using the cash rate when m_bCashSaveYn is set and
        /// the card rate otherwise. For example, 35000 at a card rate of 1.5 gives 525. A rate that
        /// fails TryParse counts as 0.
        /// </summary>
        void CalSavePoint()
        {
            if (!m_bEditModeYn)
                return;

            double dPointCash = 0;
            double dPointCard = 0;

            if (txtPtPct_Cash.Text != "")
            {
                double.TryParse(txtPtPct_Cash.Text.ToString(), out dPointCash);
            }

            if (txtPtPct_Credit.Text != "")
            {
                double.TryParse(txtPtPct_Credit.Text.ToString(), out dPointCard);
            }

            if (!m_bCashSaveYn)
            {
                txtSave_Point.Text = ((m_dAmount) * (dPointCard / 100)).ToString();
            }
            else
            {
                txtSave_Point.Text = ((m_dAmount) * (dPointCash / 100)).ToString();
            }
        }
        #endregion
    }

}
