/*
 * Connects the van choice and the payment terminal options of the POS setup window to the stored
 * values in Settings.Default. LoadVan copies those values into the controls and calls SetVanSetUp,
 * which shows only the controls the selected van uses. SetVan reads the controls back and saves
 * them. The van combo's change handler re-runs SetVanSetUp with checks that report whether the
 * van's companion program is running, while the KSNET terminal and 1030 line handlers save their
 * own values at once. SetVanSetUp, the KSNET handlers and DockPanelSetColumn all set the grid
 * columns of four dock panels, so the last one to run decides the layout.
 */
using System;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace J3Main
{
    /// <summary>
    /// PosSetUpWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PosSetUpWindow : Window
    {

        #region InIt
        /// <summary>
        /// Pos설정 Van 선언
        /// </summary>
        private void LoadVan()
        {
            //--------------------Van Select SetUp
            cmbVan.SelectedIndex = global::J3Main.Properties.Settings.Default.POS_Van;

            // Called with bCheckYn false, so loading never opens the companion program checks.
            // cmbKsNet is loaded only afterwards, which is why the 1030 layout is applied again
            // below.
            SetVanSetUp();

            // The stored number is used directly as the item position in cmbKsNet.
            cmbKsNet.SelectedIndex = global::J3Main.Properties.Settings.Default.POS_KsnetTermianl;

            // Runs whatever van is selected, not only KSNET. When the stored terminal is not the
            // 1030 type, the columns that DockPanelSetColumn set inside SetVanSetUp stay as they
            // are.
            if ((cmbKsNet.SelectedIndex == (int)NetworkLine.Line_1030) == true)
            {
                cmbKsnet1030Line.Visibility = Visibility.Visible;

                Grid.SetColumn(dplKsnet, 2);
                Grid.SetColumn(dplTerminalNo, 4);
                Grid.SetColumn(dplOutsideLock, 6);
                Grid.SetColumn(dplTeminal, 7);
            }

            // The stored line is restored even when the 1030 line combo stays hidden, so SetVan
            // and the handlers keep the value across van changes.
            cmbKsnet1030Line.SelectedIndex = global::J3Main.Properties.Settings.Default.POS_Ksnet1030;
            //--------------------TerminalNo SetUp
            txtTerminalNo.Text = global::J3Main.Properties.Settings.Default.POS_TerminalNo;
            //--------------------Port Rate SetUp
            cmbPort_Kcp.Text = global::J3Main.Properties.Settings.Default.POS_KcpPort;
            // Port and rate are plain text, so a stored value that is not in the item list still
            // shows. CheckKIS later parses this rate as a whole number.
            cmbRate_Kcp.Text = global::J3Main.Properties.Settings.Default.POS_KcpRate;

            //--------------------POS_OutsideLock
            if (global::J3Main.Properties.Settings.Default.POS_OutsideLock == false)
            {
                // The else branch sets the opposite state. A default false in Settings.Default
                // leaves the box unchecked.
                chkOutsidePaymentlLock.IsChecked = false;
            }
            else
            {
                chkOutsidePaymentlLock.IsChecked = true;
            }
            //--------------------POS_TerminalNoLock
            if (global::J3Main.Properties.Settings.Default.POS_TerminalNoLock == false)
            {
                ChkTerminalNoLock.IsChecked = false;
                // The terminal number can be edited only while the lock is off.
                // ChkTerminalNoLock_Click applies the same rule after loading.
                txtTerminalNo.IsEnabled = true;
            }
            else
            {
                ChkTerminalNoLock.IsChecked = true;
                txtTerminalNo.IsEnabled = false;
            }
            //--------------------POS_NoSign
            if (global::J3Main.Properties.Settings.Default.POS_NoSign == false)
            {
                // Loaded for every van, although SetVanSetUp shows chkNoSign only for VCAT and
                // EASYCARD.
                chkNoSign.IsChecked = false;
            }
            else
            {
                chkNoSign.IsChecked = true;
            }
            //--------------------Kcp
            if (global::J3Main.Properties.Settings.Default.POS_KcpSelfPrint == false)
            {
                // Both KCP print options are loaded whatever the van. SetVan saves them back
                // unchanged if the user never sees them.
                chkKcpSelfPrint.IsChecked = false;
            }
            else
            {
                chkKcpSelfPrint.IsChecked = true;
            }

            if (global::J3Main.Properties.Settings.Default.POS_PrintYn == false)
            {
                chkKcpPrintYn.IsChecked = false;
            }
            else
            {
                chkKcpPrintYn.IsChecked = true;
            }
            //-------------KSNET
            if ((int)VAN_Type.VCAT == global::J3Main.Properties.Settings.Default.POS_Van)
            {
                // chkTerminalChk is loaded only for VCAT. An empty stored terminal number forces
                // it checked whatever POS_KSNETRequestYN holds. Otherwise the stored flag decides.
                // For other vans the box keeps its current state, and SetVan still saves that
                // state.
                if (global::J3Main.Properties.Settings.Default.POS_TerminalNo == string.Empty)
                {
                    chkTerminalChk.IsChecked = true;
                }
                else if (global::J3Main.Properties.Settings.Default.POS_KSNETRequestYN == false)
                {
                    chkTerminalChk.IsChecked = false;
                }
                else
                {
                    chkTerminalChk.IsChecked = true;
                }
            }
            //-------------------Receipt Name
            txtPosName.Text = global::J3Main.Properties.Settings.Default.POS_Name;

            // The stored number is an item position. SetVan writes the same SelectedIndex back.
            cmbReceiptMsgYn.SelectedIndex = global::J3Main.Properties.Settings.Default.POS_ReceiptMsg_Type;
        }
        /// <summary>
        /// Pos설정 Van 설정내용 Settings 저장
        /// </summary>
        private void SetVan()
        {
            // int.Parse of the index's own text gives the same int. An empty selection is stored
            // as -1, and LoadVan later turns it back into no selection.
            global::J3Main.Properties.Settings.Default.POS_Van = int.Parse(cmbVan.SelectedIndex.ToString());
            global::J3Main.Properties.Settings.Default.POS_KsnetTermianl = int.Parse(cmbKsNet.SelectedIndex.ToString());
            // Saved even while ChkTerminalNoLock has disabled the box, so a locked number is kept
            // as it was loaded.
            global::J3Main.Properties.Settings.Default.POS_TerminalNo = txtTerminalNo.Text.ToString();
            global::J3Main.Properties.Settings.Default.POS_KcpPort = cmbPort_Kcp.Text.ToString();
            global::J3Main.Properties.Settings.Default.POS_KcpRate = cmbRate_Kcp.Text.ToString();
            // IsChecked.Value throws InvalidOperationException when a check box is in the
            // indeterminate (null) state. Every box read here must be checked or unchecked, or the
            // method stops before Save runs.
            global::J3Main.Properties.Settings.Default.POS_OutsideLock
                = chkOutsidePaymentlLock.IsChecked.Value;
            global::J3Main.Properties.Settings.Default.POS_TerminalNoLock
                = ChkTerminalNoLock.IsChecked.Value;
            global::J3Main.Properties.Settings.Default.POS_NoSign
                = chkNoSign.IsChecked.Value;
            global::J3Main.Properties.Settings.Default.POS_KcpSelfPrint
                = chkKcpSelfPrint.IsChecked.Value;
            global::J3Main.Properties.Settings.Default.POS_PrintYn
                = chkKcpPrintYn.IsChecked.Value;
            // Saved for every van, although LoadVan reads it back only when VCAT is selected and
            // the terminal number is not empty.
            global::J3Main.Properties.Settings.Default.POS_KSNETRequestYN
                = chkTerminalChk.IsChecked.Value;
            global::J3Main.Properties.Settings.Default.POS_Name
                = txtPosName.Text.ToString();
            global::J3Main.Properties.Settings.Default.POS_ReceiptMsg_Type = int.Parse(cmbReceiptMsgYn.SelectedIndex.ToString());
            // Save writes every property of Settings.Default, not only those assigned above.
            // Values changed elsewhere in the window are persisted here as well.
            global::J3Main.Properties.Settings.Default.Save();
        }
        #endregion

        #region Event
        #region cmbVan_SelectionChanged
        private void cmbVan_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Returns when nothing was selected before (RemovedItems is empty) and while the item
            // list is empty. A change from no selection therefore neither warns nor runs the
            // companion program checks.
            if (e.RemovedItems.Count == 0 || cmbVan.Items.Count == 0) return;

            // The warning appears for every van except the two BestPay entries when
            // sLicenseeNumber is null or empty. It only informs: the new van stays selected.
            if (string.IsNullOrEmpty(sLicenseeNumber) == true && cmbVan.SelectedIndex != (int)VAN_Type.BESTPAY && cmbVan.SelectedIndex != (int)VAN_Type.BestPay1592)
            {//사업자번호 없는 경우 경고창
                MjLib.MsgBox.ShowError(J3Main.Properties.Resources.Str10108, J3Main.Properties.Resources.DB_AI_105);
            }

            // Restored here because the Tosoptoss branch of SetVanSetUp collapses cmbKsNet and no
            // other branch shows it again. This handler does not store POS_Van; only SetVan saves
            // it.
            cmbKsNet.Visibility = Visibility.Visible;
            // Passing true lets the VCAT, EASYCARD, NICEVCAT, KOCESIC, BestPay and KIS branches
            // run their program checks. Each check shows modal message boxes.
            SetVanSetUp(true);
        }
        #endregion cmbVan_SelectionChanged
        #region cmbKsNet_SelectionChanged
        /// <summary>
        /// KSNET 단말기 선택시 1030형 회선 표시 여부 변경
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbKsNet_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same guard as the van handler: a change from no selection, or an empty list, does
            // nothing.
            if (e.RemovedItems.Count == 0 || cmbKsNet.Items.Count == 0) return;

            // Unlike the van choice, the terminal type is saved at once. Save also persists any
            // other setting already changed in memory.
            global::J3Main.Properties.Settings.Default.POS_KsnetTermianl = int.Parse(cmbKsNet.SelectedIndex.ToString());
            global::J3Main.Properties.Settings.Default.Save();

            // Runs for any selected van, including vans that hide the KSNET panel.
            if ((cmbKsNet.SelectedIndex == (int)NetworkLine.Line_1030) == true)
            {
                cmbKsnet1030Line.Visibility = Visibility.Visible;

                Grid.SetColumn(dplKsnet, 2);
                Grid.SetColumn(dplTerminalNo, 4);
                Grid.SetColumn(dplOutsideLock, 6);
                Grid.SetColumn(dplTeminal, 7);
            }
            else
            {
                // dplKsnet's column is not touched and stays at 2. For example, moving away from
                // the 1030 terminal (index 1) shifts the three panels from 4/6/7 back to 3/5/6,
                // the layout DockPanelSetColumn(true) uses.
                cmbKsnet1030Line.Visibility = Visibility.Collapsed;

                Grid.SetColumn(dplTerminalNo, 3);
                Grid.SetColumn(dplOutsideLock, 5);
                Grid.SetColumn(dplTeminal, 6);
            }
        }
        #endregion cmbKsNet_SelectionChanged
        #region cmbKsnet1030Line_SelectionChanged
        private void cmbKsnet1030Line_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmbKsnet1030Line.Items.Count == 0) return;

            // Saved immediately, like the terminal type, and Save flushes every other pending
            // setting too.
            global::J3Main.Properties.Settings.Default.POS_Ksnet1030 = int.Parse(cmbKsnet1030Line.SelectedIndex.ToString());
            global::J3Main.Properties.Settings.Default.Save();
        }
        #endregion cmbKsnet1030Line_SelectionChanged
        #endregion Event

        #region 코드(ㅠ)
        #region 공통사항(단말기)

        #region SetVanSetUp 반밴
        /// <summary>
        /// 반밴 default값 변경함수
        /// </summary>
        /// <param name="bCheckYn"></param>
        private void SetVanSetUp(bool bCheckYn = false)
        {
            // Collapsed first so that only the VCAT branch shows chkTerminalChk. An index that
            // matches no case changes only this control.
            chkTerminalChk.Visibility = Visibility.Collapsed;
            switch (cmbVan.SelectedIndex)
            {
                // Each branch sets only the controls it names. Any control a branch does not touch
                // keeps the state the previous van left. For example, VCAT and EASYCARD do not set
                // chkKcpSelfPrint or dcp_Port, so after KSNET both stay visible.
                case (int)VAN_Type.KSNET:
                    grp_Vantype.Header = "KS-NET(단말기) 환경설정";
                    grp_Vantype.Visibility = Visibility.Visible;

                    chkKcpSelfPrint.Visibility = Visibility.Visible;
                    dcp_Port.Visibility = Visibility.Visible;
                    chkNoSign.Visibility = Visibility.Collapsed;

                    // DockPanelSetColumn(true) shows dplKsnet and places the panels at 3/5/6. The
                    // check below then moves them to 4/6/7 when cmbKsNet holds the 1030 terminal.
                    DockPanelSetColumn(true);

                    if ((cmbKsNet.SelectedIndex == (int)NetworkLine.Line_1030) == true)
                    {
                        cmbKsnet1030Line.Visibility = Visibility.Visible;

                        Grid.SetColumn(dplKsnet, 2);
                        Grid.SetColumn(dplTerminalNo, 4);
                        Grid.SetColumn(dplOutsideLock, 6);
                        Grid.SetColumn(dplTeminal, 7);
                    }
                    else
                    {
                        cmbKsnet1030Line.Visibility = Visibility.Collapsed;

                        Grid.SetColumn(dplTerminalNo, 3);
                        Grid.SetColumn(dplOutsideLock, 5);
                        Grid.SetColumn(dplTeminal, 6);
                    }

                    // Only the KSNET and VCAT branches show chkKaKao.
                    chkKaKao.Visibility = Visibility.Visible;

                    #region 더베스트페이
                    dpBestPaySimplePay.Visibility = Visibility.Collapsed;
                    dpBestPay_Money_IC.Visibility = Visibility.Collapsed;
                    dpBestPay_Connect_Check.Visibility = Visibility.Collapsed;
                    #endregion
                    break;
                case (int)VAN_Type.VCAT:
                    // The group header is left unchanged because the group is hidden.
                    grp_Vantype.Visibility = Visibility.Collapsed;
                    chkNoSign.Visibility = Visibility.Visible;

                    #region 더베스트페이
                    dpBestPaySimplePay.Visibility = Visibility.Collapsed;
                    dpBestPay_Money_IC.Visibility = Visibility.Collapsed;
                    dpBestPay_Connect_Check.Visibility = Visibility.Collapsed;
                    #endregion

                    // The check runs before DockPanelSetColumn, so its message boxes appear while
                    // the panel layout still shows the previous van.
                    if (bCheckYn) CheckKSCAT();
                    DockPanelSetColumn(false);
                    // The only place chkTerminalChk becomes visible, undoing the collapse at the
                    // top of the method.
                    chkTerminalChk.Visibility = Visibility.Visible;
                    chkKaKao.Visibility = Visibility.Visible;
                    break;
                case (int)VAN_Type.KICC:
                    grp_Vantype.Header = "KICC(단말기) 환경설정";
                    grp_Vantype.Visibility = Visibility.Visible;

                    chkKcpSelfPrint.Visibility = Visibility.Collapsed;
                    dcp_Port.Visibility = Visibility.Collapsed;
                    chkNoSign.Visibility = Visibility.Collapsed;

                    #region 더베스트페이
                    dpBestPaySimplePay.Visibility = Visibility.Collapsed;
                    dpBestPay_Money_IC.Visibility = Visibility.Collapsed;
                    dpBestPay_Connect_Check.Visibility = Visibility.Collapsed;
                    #endregion

                    DockPanelSetColumn(false);
                    chkKaKao.Visibility = Visibility.Collapsed;
                    break;
                case (int)VAN_Type.EASYCARD:
                    grp_Vantype.Visibility = Visibility.Collapsed;
                    chkNoSign.Visibility = Visibility.Visible;

                    #region 더베스트페이
                    dpBestPaySimplePay.Visibility = Visibility.Collapsed;
                    dpBestPay_Money_IC.Visibility = Visibility.Collapsed;
                    dpBestPay_Connect_Check.Visibility = Visibility.Collapsed;
                    #endregion

                    if (bCheckYn) CheckEasyCard();
                    DockPanelSetColumn(false);
                    chkKaKao.Visibility = Visibility.Collapsed;
                    break;
                case (int)VAN_Type.FIRSTDATA:
                    grp_Vantype.Header = "FIRSTDATA(단말기) 환경설정";
                    grp_Vantype.Visibility = Visibility.Visible;

                    chkKcpSelfPrint.Visibility = Visibility.Collapsed;
                    dcp_Port.Visibility = Visibility.Visible;
                    chkNoSign.Visibility = Visibility.Collapsed;

                    #region 더베스트페이
                    dpBestPaySimplePay.Visibility = Visibility.Collapsed;
                    dpBestPay_Money_IC.Visibility = Visibility.Collapsed;
                    dpBestPay_Connect_Check.Visibility = Visibility.Collapsed;
                    #endregion

                    DockPanelSetColumn(false);
                    chkKaKao.Visibility = Visibility.Collapsed;
                    break;
                case (int)VAN_Type.NICE:
                    grp_Vantype.Header = "NICE(단말기) 환경설정";
                    grp_Vantype.Visibility = Visibility.Visible;

                    chkKcpSelfPrint.Visibility = Visibility.Collapsed;
                    dcp_Port.Visibility = Visibility.Collapsed;
                    chkNoSign.Visibility = Visibility.Collapsed;

                    #region 더베스트페이
                    dpBestPaySimplePay.Visibility = Visibility.Collapsed;
                    dpBestPay_Money_IC.Visibility = Visibility.Collapsed;
                    #endregion

                    DockPanelSetColumn(false);
                    // DockPanelSetColumn shows dplTerminalNo, so this collapse must come after the
                    // call. In the other order the terminal number would stay visible for NICE.
                    dplTerminalNo.Visibility = Visibility.Collapsed;
                    chkKaKao.Visibility = Visibility.Collapsed;
                    break;
                case (int)VAN_Type.NICEVCAT:
                    grp_Vantype.Visibility = Visibility.Collapsed;
                    chkKcpSelfPrint.Visibility = Visibility.Collapsed;
                    dcp_Port.Visibility = Visibility.Collapsed;
                    chkNoSign.Visibility = Visibility.Collapsed;

                    #region 더베스트페이
                    dpBestPaySimplePay.Visibility = Visibility.Collapsed;
                    dpBestPay_Money_IC.Visibility = Visibility.Collapsed;
                    dpBestPay_Connect_Check.Visibility = Visibility.Collapsed;
                    #endregion

                    if (bCheckYn) CheckNICEVCAT();
                    DockPanelSetColumn(false);
                    chkKaKao.Visibility = Visibility.Collapsed;
                    break;
                case (int)VAN_Type.NICEPAYMENTS:
                    grp_Vantype.Header = "NICE페이먼츠(단말기) 환경설정";
                    grp_Vantype.Visibility = Visibility.Visible;

                    chkKcpSelfPrint.Visibility = Visibility.Collapsed;
                    dcp_Port.Visibility = Visibility.Collapsed;
                    chkNoSign.Visibility = Visibility.Collapsed;

                    #region 더베스트페이
                    dpBestPaySimplePay.Visibility = Visibility.Collapsed;
                    dpBestPay_Money_IC.Visibility = Visibility.Collapsed;
                    dpBestPay_Connect_Check.Visibility = Visibility.Collapsed;
                    #endregion

                    DockPanelSetColumn(false);
                    // DockPanelSetColumn already made the panel visible, so this line changes
                    // nothing on its own.
                    dplTerminalNo.Visibility = Visibility.Visible;
                    chkKaKao.Visibility = Visibility.Collapsed;
                    break;
                case (int)VAN_Type.KOCES:
                    grp_Vantype.Header = "KOCES밴(단말기) 환경설정";
                    grp_Vantype.Visibility = Visibility.Visible;

                    chkKcpSelfPrint.Visibility = Visibility.Collapsed;
                    dcp_Port.Visibility = Visibility.Collapsed;
                    chkNoSign.Visibility = Visibility.Collapsed;

                    #region 더베스트페이
                    dpBestPaySimplePay.Visibility = Visibility.Collapsed;
                    dpBestPay_Money_IC.Visibility = Visibility.Collapsed;
                    dpBestPay_Connect_Check.Visibility = Visibility.Collapsed;
                    #endregion

                    DockPanelSetColumn(false);
                    // All three panels are hidden after DockPanelSetColumn showed them. Only the
                    // columns it assigned remain in effect.
                    dplTerminalNo.Visibility = Visibility.Collapsed;
                    dplOutsideLock.Visibility = Visibility.Collapsed;
                    dplTeminal.Visibility = Visibility.Collapsed;
                    chkKaKao.Visibility = Visibility.Collapsed;
                    break;
                case (int)VAN_Type.KOCESIC:
                    grp_Vantype.Visibility = Visibility.Collapsed;
                    chkKcpSelfPrint.Visibility = Visibility.Collapsed;
                    dcp_Port.Visibility = Visibility.Collapsed;
                    chkNoSign.Visibility = Visibility.Collapsed;

                    #region 더베스트페이
                    dpBestPaySimplePay.Visibility = Visibility.Collapsed;
                    dpBestPay_Money_IC.Visibility = Visibility.Collapsed;
                    dpBestPay_Connect_Check.Visibility = Visibility.Collapsed;
                    #endregion

                    if (bCheckYn) CheckKocesICPosUp();
                    DockPanelSetColumn(false);
                    dplTerminalNo.Visibility = Visibility.Collapsed;
                    dplOutsideLock.Visibility = Visibility.Collapsed;
                    dplTeminal.Visibility = Visibility.Collapsed;
                    chkKaKao.Visibility = Visibility.Collapsed;
                    break;
                case (int)VAN_Type.BESTPAY:
                case (int)VAN_Type.BestPay1592:
                    grp_Vantype.Visibility = Visibility.Collapsed;
                    chkKcpSelfPrint.Visibility = Visibility.Collapsed;
                    dcp_Port.Visibility = Visibility.Collapsed;
                    chkNoSign.Visibility = Visibility.Collapsed;

                    #region 더베스트페이
                    dpBestPaySimplePay.Visibility = Visibility.Visible;
                    dpBestPay_Money_IC.Visibility = Visibility.Visible;
                    dpBestPay_Connect_Check.Visibility = Visibility.Visible;

                    // cmbMoney_IC_Type is set only in this branch. BestPay1592 hides it and
                    // BESTPAY shows it. Whether it is enabled is decided by
                    // chkBestPay_Use_Money_IC_Click.
                    if (cmbVan.SelectedIndex == (int)VAN_Type.BestPay1592)
                    {
                        cmbMoney_IC_Type.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        cmbMoney_IC_Type.Visibility = Visibility.Visible;
                    }
                    #endregion

                    // CheckBestPayPos only reports whether VtrApp is running. It does not offer to
                    // install anything.
                    if (bCheckYn) CheckBestPayPos(0);
                    DockPanelSetColumn(false);
                    dplTerminalNo.Visibility = Visibility.Collapsed;
                    dplOutsideLock.Visibility = Visibility.Collapsed;
                    dplTeminal.Visibility = Visibility.Collapsed;
                    chkKaKao.Visibility = Visibility.Collapsed;
                    break;
                case (int)VAN_Type.KISAGENT:
                    grp_Vantype.Header = "KIS밴(단말기) 환경설정";
                    grp_Vantype.Visibility = Visibility.Visible;

                    chkKcpSelfPrint.Visibility = Visibility.Collapsed;
                    dcp_Port.Visibility = Visibility.Collapsed;
                    chkNoSign.Visibility = Visibility.Collapsed;

                    #region 더베스트페이
                    dpBestPaySimplePay.Visibility = Visibility.Collapsed;
                    dpBestPay_Money_IC.Visibility = Visibility.Collapsed;
                    dpBestPay_Connect_Check.Visibility = Visibility.Collapsed;
                    #endregion

                    DockPanelSetColumn(false);
                    dplTerminalNo.Visibility = Visibility.Collapsed;
                    dplOutsideLock.Visibility = Visibility.Collapsed;
                    dplTeminal.Visibility = Visibility.Collapsed;
                    chkKaKao.Visibility = Visibility.Collapsed;
                    break;
                case (int)VAN_Type.KIS:
                    grp_Vantype.Visibility = Visibility.Collapsed;
                    chkKcpSelfPrint.Visibility = Visibility.Collapsed;
                    dcp_Port.Visibility = Visibility.Collapsed;
                    chkNoSign.Visibility = Visibility.Collapsed;

                    #region 더베스트페이
                    // KIS shows the same three BestPay panels as the BestPay branch, but leaves
                    // cmbMoney_IC_Type as it was.
                    dpBestPaySimplePay.Visibility = Visibility.Visible;
                    dpBestPay_Money_IC.Visibility = Visibility.Visible;
                    dpBestPay_Connect_Check.Visibility = Visibility.Visible;
                    #endregion

                    // A non-zero argument sends CheckKIS down the KIS Agent path, not the serial
                    // port test.
                    if (bCheckYn) CheckKIS(1);
                    DockPanelSetColumn(false);
                    dplTerminalNo.Visibility = Visibility.Collapsed;
                    dplOutsideLock.Visibility = Visibility.Collapsed;
                    dplTeminal.Visibility = Visibility.Collapsed;
                    chkKaKao.Visibility = Visibility.Collapsed;
                    break;
                case (int)VAN_Type.Tosoptoss:
                    grp_Vantype.Visibility = Visibility.Collapsed;
                    chkKcpSelfPrint.Visibility = Visibility.Collapsed;
                    dcp_Port.Visibility = Visibility.Collapsed;
                    chkNoSign.Visibility = Visibility.Collapsed;

                    #region 더베스트페이
                    dpBestPaySimplePay.Visibility = Visibility.Collapsed;
                    dpBestPay_Money_IC.Visibility = Visibility.Collapsed;
                    #endregion

                    // dplKsnet becomes visible while cmbKsNet itself is collapsed below and
                    // cmbKsnet1030Line is shown. The other three panels are collapsed after the
                    // call.
                    DockPanelSetColumn(true);
                    chkKaKao.Visibility = Visibility.Collapsed;
                    cmbKsNet.Visibility = Visibility.Collapsed;

                    cmbKsnet1030Line.Visibility = Visibility.Visible;
                    dplTeminal.Visibility = Visibility.Collapsed;
                    dplOutsideLock.Visibility = Visibility.Collapsed;
                    // This branch does not touch grp_Vantype.Header, and it hides
                    // dpBestPay_Connect_Check after the layout call rather than in the BestPay
                    // block above.
                    dpBestPay_Connect_Check.Visibility = Visibility.Collapsed;
                    dplTerminalNo.Visibility = Visibility.Collapsed;
                    break;
            }
        }
        #endregion
        #endregion

        #region KCP Check
        /// <summary>
        /// COM 포트 상태확인 (STX/ENQ/ETX 핑)
        /// 0 : POS포트 확인
        /// 1 : KIS Agent 확인
        /// </summary>
        /// <param name="type"></param>
        private void CheckKIS(int type)
        {
            // Any value other than 0 takes the KIS Agent branch.
            if (type == 0)
            {
                string portName = cmbPort_Kcp.Text;
                int baud;
                // A rate that is not a whole number ends the check without any message.
                if (!int.TryParse(cmbRate_Kcp.Text, out baud)) return;

                // 단말기 응답 대기시간 1.5 sec
                int respTimeout = 1500;

                byte[] enq = new byte[] { 0x02, 0x05, 0x03 };  // STX + ENQ + ETX

                SerialPort sp = null;
                try
                {
                    // 8 data bits, no parity and one stop bit, at the baud rate taken from
                    // cmbRate_Kcp.
                    sp = new SerialPort(portName, baud, Parity.None, 8, StopBits.One);
                    sp.Handshake = Handshake.None; // 일부 장비는 핸드셰잌(DTR/RTS) / XON-XOFF가 필요없다
                    sp.ReadTimeout = respTimeout;
                    sp.WriteTimeout = 1000;
                    // DTR and RTS are raised even though handshaking is off.
                    sp.DtrEnable = true;
                    sp.RtsEnable = true;

                    // Any failure from here on, such as an unknown port name or a port held by
                    // another program, ends in the catch blocks below, which return without a
                    // message.
                    sp.Open();
                    Console.WriteLine("[OPEN] {0} @ {1}", portName, baud);

                    // 누적 쓰레기 제거
                    sp.DiscardInBuffer();
                    // Clearing both buffers means any byte read afterwards arrived after the port
                    // was opened.
                    sp.DiscardOutBuffer();

                    // Three bytes are written. The reply is never compared with anything.
                    sp.Write(enq, 0, enq.Length);
                    Console.WriteLine("[TX] " + BitConverter.ToString(enq));

                    // 늦게 오는 응답까지 잡기 위해 잠깐 기다린 뒤 BytesToRead 확인
                    Thread.Sleep(150);

                    // Any number of bytes counts as a successful answer, whatever their content.
                    int avail = sp.BytesToRead;
                    if (avail > 0)
                    {
                        // Reads at most 1024 bytes and leaves any further bytes unread.
                        var buf = new byte[Math.Min(avail, 1024)];
                        int n = sp.Read(buf, 0, buf.Length);
                        Console.WriteLine("[RX] " + BitConverter.ToString(buf, 0, n));
                        MjLib.MsgBox.ShowInformation("연결 OK (응답 수신)", "");
                        return;   // 응답 있음
                    }

                    // BytesToRead가 0이어도 ReadTimeout 만큼은 동기식으로 대기 → 그때 나온 바이트 읽기
                    try
                    {
                        // In the worst case the UI thread waits about 150 ms plus the 1500 ms
                        // ReadTimeout before giving up.
                        int b = sp.ReadByte();          // 블로킹, ReadTimeout 만큼 대기
                        Console.WriteLine("[RX] {0:X2}", b);
                        MjLib.MsgBox.ShowInformation("연결 OK (응답 수신)", "");
                        return; // 응답 있음
                    }
                    catch (TimeoutException)
                    {
                        // A timeout ends the test silently. Only a successful answer is ever
                        // reported to the user.
                        return;
                    }
                }
                catch (UnauthorizedAccessException)
                {
                    // COM 포트가 다른 프로그램에서 이미 사용 중일 가능성이 높음!!
                    return; // 응답 없음
                }
                catch (Exception)
                {
                    // Every other exception also returns without a message, so a failed test looks
                    // the same as a silent one.
                    return; // 응답 없음
                }
                finally
                {
                    // Runs on every return path, including both success returns, so the port is
                    // released before the next check.
                    if (sp != null)
                    {
                        try
                        {
                            // Close is called only on an open port. Dispose runs either way, and
                            // any exception from either call is swallowed.
                            if (sp.IsOpen)
                                sp.Close();

                            sp.Dispose();
                        }
                        catch { /* ignore */ }
                    }
                }
            }
            else
            {
                MessageBox.Show(string.Concat("KIS 토스프론트", " 사용 시 별도의 KIS Agent 프로그램\n\n실행이 되어 있어야 합니다.\n\nKIS Agent 프로그램이 실행 중인지 확인합니다."), J3Main.Properties.Resources.Str01055);
                // UsedKISAgent matches the process name without its extension.
                if (UsedKISAgent() == false)
                {
                    MessageBox.Show("KIS Agent가 실행되어 있지 않습니다.\n\nKIS Agent 프로그램이 실행되어 있지 않으면\n\nVan사와 통신이 되지 않습니다.\n\n확인 후 사용하시길 바랍니다.", J3Main.Properties.Resources.Str01055);
                    // Yes downloads and starts the installer. No ends the check with the agent
                    // still not running.
                    if (MessageBox.Show("KIS Agent 프로그램이 설치되어 있지 않다면 설치하여 주시고\n\nKIS Agent 프로그램이 실행되어 있지 않다면 실행하여 주십시오\n\n프로그램 업데이트 필요시 설치하시길 바랍니다.\n\n지금 설치하시겠습니까?", J3Main.Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        SetUpKISAgent();
                    }
                }
                else
                {
                    MessageBox.Show("KIS Agent 실행되어 있습니다.", J3Main.Properties.Resources.Str01055);
                }
            }
        }
        /// <summary>
        /// KIS Agent 상태 체크
        /// </summary>
        /// <returns></returns>
        private bool UsedKISAgent()
        {
            // Any process with this name counts, whatever its path.
            if (System.Diagnostics.Process.GetProcessesByName("KIS-NAGT").Length < 1)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// KIS Agent 설치
        /// </summary>
        private void SetUpKISAgent()
        {
            // The installer is written to a DownLoadFile folder under the application directory.
            // The folder is created first because DownloadFile does not create missing folders.
            string strPath = AppDomain.CurrentDomain.BaseDirectory + "\\DownLoadFile";
            string strURL = "https://downloads.example/download/module_update/kis/kisagent.exe";

            MjLib.FileDir.CreateDirectoryIfNotExist(strPath);

            try
            {
                System.Net.WebClient wc = new System.Net.WebClient();
                // DownloadFile blocks the UI thread until the whole file is written, and it
                // replaces an existing file of the same name.
                wc.DownloadFile(strURL, strPath + "\\kisagent.exe");

                var start = new System.Diagnostics.ProcessStartInfo
                {
                    UseShellExecute = true,
                    FileName = AppDomain.CurrentDomain.BaseDirectory + "\\DownLoadFile\\kisagent.exe",
                    WorkingDirectory = Environment.CurrentDirectory,
                    Verb = "runas",
                    Arguments = "Jego3CS"
                };
                // runas asks for elevation. Declining raises Win32Exception, which the catch below
                // shows as a message, just as it does a failed download.
                System.Diagnostics.Process.Start(start);
            }
            catch (Exception error)
            {
                MessageBox.Show(error.Message);
            }
        }
        /// <summary>
        /// 더베스트페이 프로그램 상태확인(VtrApp)
        /// </summary>
        /// <param name="type"></param>
        private void CheckBestPayPos(int type)
        {
            MessageBox.Show(string.Concat("더베스트페이", " 사용 시 별도의 더베스트페이 프로그램(VtrApp)\n\n실행이 되어 있어야 합니다.\n\nVtrApp 프로그램이 실행 중인지 확인합니다."), J3Main.Properties.Resources.Str01055);
            // UsedTheBestPayPos only looks for a running process. A stopped VtrApp produces a
            // warning and nothing else.
            if (UsedTheBestPayPos() == false)
            {
                MessageBox.Show("더베스트페이 프로그램(VtrApp) 실행되어 있지 않습니다.\n\nVtrApp 프로그램이 실행되어 있지 않으면\n\nVan사와 통신이 되지 않습니다.\n\n확인 후 사용하시길 바랍니다.", J3Main.Properties.Resources.Str01055);
                return;
            }
            MessageBox.Show("더베스트페이 프로그램(VtrApp) 실행되어 있습니다.", J3Main.Properties.Resources.Str01055);
        }
        /// <summary>
        /// 더베스트페이
        /// </summary>
        /// <returns></returns>
        private bool UsedTheBestPayPos()
        {
            // Matched by process name without ".exe"; any process with this name counts.
            if (System.Diagnostics.Process.GetProcessesByName("VtrApp").Length < 1)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 더베스트페이를 설치
        /// </summary>
        private void SetUpTheBestPayPos()
        {
            // Same steps as SetUpKISAgent: create the folder, download synchronously, then start
            // the installer elevated with the same argument.
            string strPath = AppDomain.CurrentDomain.BaseDirectory + "\\DownLoadFile";
            string strURL = "https://downloads.example/download/module_update/bestpay/BestPaySetup.exe";

            MjLib.FileDir.CreateDirectoryIfNotExist(strPath);

            try
            {
                System.Net.WebClient wc = new System.Net.WebClient();
                wc.DownloadFile(strURL, strPath + "\\BestPaySetup.exe");

                var start = new System.Diagnostics.ProcessStartInfo
                {
                    UseShellExecute = true,
                    FileName = AppDomain.CurrentDomain.BaseDirectory + "\\DownLoadFile\\BestPaySetup.exe",
                    WorkingDirectory = Environment.CurrentDirectory,
                    Verb = "runas",
                    Arguments = "Jego3CS"
                };
                // Starts the installer without waiting for it to finish. Any failure, including a
                // declined elevation, is shown by the catch below.
                System.Diagnostics.Process.Start(start);
            }
            catch (Exception error)
            {
                MessageBox.Show(error.Message);
            }
        }
        #endregion KCP Check
        #endregion

        #region 밴 구분 / 단말기 설정줄
        /// <summary>
        /// cmbVan 항목 순서 = Settings.POS_Van 값 (SetVanSetUp의 순서; 10/11 더베스트페이 KK1/KK2, 12/13 KIS StandGo).
        /// </summary>
        private enum VAN_Type { KSNET = 0, VCAT = 1, KICC = 2, EASYCARD = 3, FIRSTDATA = 4, NICE = 5, NICEVCAT = 6, NICEPAYMENTS = 7, KOCES = 8, KOCESIC = 9, BESTPAY = 10, BestPay1592 = 11, KISAGENT = 12, KIS = 13, Tosoptoss = 14 }

        /// <summary>
        /// cmbKsNet 항목 순서 = Settings.POS_KsnetTermianl 값 (1: 1030형 단말기, 회선 cmbKsnet1030Line을 고른다).
        /// </summary>
        private enum NetworkLine { Line_1030 = 1 }

        /// <summary>
        /// 단말기 설정줄 배치: KSNET형은 단말기 종류 패널(dplKsnet)을 2열에 두고 단말기번호/외부결제잠금/단말기 패널을 3/5/6열에,
        /// 그 밖의 밴은 dplKsnet을 숨기고 세 패널을 2/4/5열로 당긴다. 세 패널은 보이게 돌려놓고, 밴별로 숨길 것은 호출한 쪽이 숨긴다.
        /// </summary>
        private void DockPanelSetColumn(bool bKsnet)
        {
            // Worked values: bKsnet true gives col 3, so the panels go to columns 3, 5 and 6.
            // False gives col 2, so they go to 2, 4 and 5. dplKsnet always stays in column 2; only
            // its visibility changes, and the terminal number takes its place when it is hidden.
            int col = bKsnet ? 3 : 2;

            dplKsnet.Visibility = bKsnet ? Visibility.Visible : Visibility.Collapsed;
            // All three panels are shown again on every call, so callers that hide a panel must do
            // so after this method returns.
            dplTerminalNo.Visibility = Visibility.Visible;
            dplOutsideLock.Visibility = Visibility.Visible;
            dplTeminal.Visibility = Visibility.Visible;

            // The KSNET 1030 branches later overwrite these columns with 2/4/6/7, so the last code
            // to run decides the layout.
            Grid.SetColumn(dplKsnet, 2);
            Grid.SetColumn(dplTerminalNo, col);
            Grid.SetColumn(dplOutsideLock, col + 2);
            Grid.SetColumn(dplTeminal, col + 3);
        }
        #endregion

        #region 연동 프로그램 확인
        /// <summary>
        /// 밴 연동 프로그램 상태확인 (CheckBestPayPos와 같은 안내): 프로그램이 실행 중이 아니면 밴사와 통신이 되지 않는다.
        /// 실행 파일 이름은 EasyCard(PosWindow와 같음) 말고는 소스에 없어 확인 함수 이름의 프로그램 이름을 쓴다.
        /// </summary>
        private void CheckVanProgram(string sName, string sProcessName)
        {
            // Three modal message boxes at most: an intro, then a missing or running notice.
            // Nothing is started or installed.
            MessageBox.Show(string.Concat(sName, " 사용 시 별도의 ", sName, " 프로그램\n\n실행이 되어 있어야 합니다.\n\n", sName, " 프로그램이 실행 중인지 확인합니다."), J3Main.Properties.Resources.Str01055);
            // sProcessName is matched without the ".exe" extension, and any process with that name
            // counts.
            if (System.Diagnostics.Process.GetProcessesByName(sProcessName).Length < 1)
            {
                MessageBox.Show(string.Concat(sName, " 프로그램이 실행되어 있지 않습니다.\n\n", sName, " 프로그램이 실행되어 있지 않으면\n\nVan사와 통신이 되지 않습니다.\n\n확인 후 사용하시길 바랍니다."), J3Main.Properties.Resources.Str01055);
                return;
            }
            MessageBox.Show(string.Concat(sName, " 프로그램이 실행되어 있습니다."), J3Main.Properties.Resources.Str01055);
        }
        /// <summary>
        /// Each wrapper passes a display name and a process name. They differ only for NICE VCAT
        /// and KOCES ICPOS.
        /// </summary>
        private void CheckKSCAT() { CheckVanProgram("KSCAT", "KSCAT"); }
        private void CheckEasyCard() { CheckVanProgram("EasyCard", "EasyCard"); }
        private void CheckNICEVCAT() { CheckVanProgram("NICE VCAT", "NICEVCAT"); }
        private void CheckKocesICPosUp() { CheckVanProgram("KOCES ICPOS", "KocesICPos"); }

        /// <summary>
        /// 연결확인: 더베스트페이는 VtrApp, KIS는 KIS Agent, 포트를 쓰는 밴은 포트(STX/ENQ/ETX 핑)를 확인한다.
        /// </summary>
        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            // Only the two BestPay entries and KIS are handled specially. Every other van,
            // including KISAGENT and vans whose port panel SetVanSetUp hides, falls to the serial
            // port test on cmbPort_Kcp and cmbRate_Kcp.
            switch (cmbVan.SelectedIndex)
            {
                case (int)VAN_Type.BESTPAY:
                case (int)VAN_Type.BestPay1592:
                    // Same report as the one shown when the van changes; the argument does not
                    // alter it.
                    CheckBestPayPos(0);
                    break;
                case (int)VAN_Type.KIS:
                    CheckKIS(1);
                    break;
                default:
                    CheckKIS(0);
                    break;
            }
        }

        /// <summary>
        /// 이 PC의 COM 포트 목록을 포트 선택에 채운다.
        /// </summary>
        private void btnPortSearch_Click(object sender, RoutedEventArgs e)
        {
            string sPort = cmbPort_Kcp.Text;
            // Lists the port names the system reports on this PC. An empty array leaves the list
            // empty.
            cmbPort_Kcp.ItemsSource = SerialPort.GetPortNames();
            // Restores the earlier text, so a loaded or typed port stays shown even when it is not
            // in the new list.
            cmbPort_Kcp.Text = sPort;
        }

        /// <summary>
        /// 단말기번호 잠금: 잠그면 단말기번호를 고칠 수 없다 (LoadVan과 같음).
        /// </summary>
        private void ChkTerminalNoLock_Click(object sender, RoutedEventArgs e)
        {
            // A null IsChecked also counts as unlocked. LoadVan applies the same rule when it
            // loads the setting.
            txtTerminalNo.IsEnabled = ChkTerminalNoLock.IsChecked != true;
        }
        #endregion
    }

}
