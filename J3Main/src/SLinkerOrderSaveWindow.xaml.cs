/*
 * Edits a single order row that the caller hands in through m_dtTable. On load, the window fills a
 * courier combo from slinker_code, copies the row's columns into text boxes and records the
 * courier and invoice as a baseline. AssignData writes the boxes back into row 0. Window_Closing
 * uses that to ask before discarding edits when the dialog was not confirmed. btnSave_Click needs
 * a configured account ID, sends changed courier data through SLLinkDelivery, then the whole row
 * through SLOrderModify, and on success hands a copy back in m_Return. The caller must set
 * m_dtTable before the window loads, and only row 0 is ever read or edited.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

using MjLib;
using MjLib.DB;
using MjWpfControls;

using J3Main.BaseClasses;

namespace J3Main
{
    /// <summary>
    /// Interaction logic for SLinkerOrderSaveWindow.xaml
    /// </summary>
    public partial class SLinkerOrderSaveWindow : Window
    {
        /// <summary>
        /// Per-user settings for this window type, passed to both WindowLoadedCommon and
        /// WindowClosingCommon.
        /// </summary>
        IConfigManager m_cfgForm;
        /// <summary>
        /// Courier code and invoice as loaded by RefreshData, with the "-1" placeholder stored as
        /// empty; btnSave_Click compares the row against these to decide whether to call
        /// SLLinkDelivery.
        /// </summary>
        string m_sBefDelivery;
        string m_sBefInvoice;

        /// <summary>
        /// Class constructor
        /// </summary>
        public SLinkerOrderSaveWindow()
        {
            InitializeComponent();
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            // The caller assigns m_dtTable after construction and before showing the window, since
            // Window_Loaded reads it.
            m_dtTable = null;
            m_Return = null;
            m_sBefDelivery = string.Empty;
            m_sBefInvoice = string.Empty;
        }


        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // [MjLib.GMod.WindowLoadedCommon]함수는 폼 로드시 기본적으로 [위치, 크기, 상태]를 유지시킨다.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            // The combo has to be filled before RefreshData, which only sets the courier and the
            // baseline values when the combo has an ItemsSource.
            if (!SetDeliveryCombo())
            {
                Close();
                return;
            }

            if (m_dtTable == null)
            {
                Close();
                return;
            }

            if (!RefreshData())
            {
                Close();
                return;
            }

            // Marking row 0 unchanged here means the Modified check in Window_Closing sees only
            // edits made in this window; any earlier changes to the row are committed at this
            // point.
            m_dtTable.Rows[0].AcceptChanges();

            txtOrder_name.Focus();
        }

        private bool SetDeliveryCombo()
        {
            string sQuery = string.Empty;
            DataTable dt = null;

            // Reads code/name pairs for category 3; an empty result is treated the same as a
            // failed query.
            sQuery = "SELECT code, name FROM slinker_code AS a WHERE cate_code = 3 ORDER BY a.code";
            dt = GVar.Db.GetDataTable(sQuery, true, false);

            if (dt != null)
            {
                if (dt.Rows.Count == 0)
                {
                    dt = null;
                }
            }

            if (dt != null)
            {
                DataRow row;

                // A "-1" row is added as the no-courier choice, and AssignData maps it back to an
                // empty delivery value. Because the view is sorted by code, where this row appears
                // depends on that column's type and values, not on InsertAt.
                row = dt.NewRow();
                row["code"] = "-1";
                row["name"] = Properties.Resources.Str00581;
                dt.Rows.InsertAt(row, 0);

                dt.DefaultView.Sort = "code asc";

                cmbDelivery.DisplayMemberPath = "name";
                cmbDelivery.SelectedValuePath = "code";
                cmbDelivery.ItemsSource = dt.DefaultView;
            }
            else
            {
                // With no courier list the group box is hidden and ItemsSource stays null;
                // RefreshData, AssignData and btnSave_Click all skip courier handling on that
                // null.
                MessageBox.Show("택배사정보를 가져오는 실패하였습니다.\n\n" +
                                "환경설정창에서 택배사갱신을 하시길 바랍니다.",
                                Properties.Resources.Str01055);

                cmbDelivery.ItemsSource = null;
                grbDelivery.Visibility = System.Windows.Visibility.Collapsed;
            }

            // Both branches return true, so a missing courier list never stops the window from
            // opening.
            return true;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // AssignData copies the current text into the row first, so the RowState check can see
            // edits. The row keeps those values even if closing then goes ahead.
            if ((DialogResult != true) && m_dtTable != null && AssignData())
            {
                if (m_dtTable.Rows[0].RowState == DataRowState.Modified)
                {
                    // 잘못 닫는 경우가 비일비재.
                    if (MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, Properties.Resources.Str04011, false)
                                        == MessageBoxResult.No)
                    {
                        // Answering No cancels the close and returns before WindowClosingCommon,
                        // so the window settings are not saved on that attempt.
                        e.Cancel = true;
                        return;
                    }
                }
            }

            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F2:
                    // Only a bare F2 triggers save; with Ctrl, Shift or Alt the key passes through
                    // untouched.
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                    {
                        break;
                    }
                    Modules.ControlsUtil.PerformClick(btnSave);
                    e.Handled = true;
                    break;
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
        }

        private bool RefreshData()
        {
            DataRow row = m_dtTable.Rows[0];

            // The order ID, mall and status fields are shown here but AssignData never writes them
            // back.
            txtShoplinker_order_id.Text = row["shoplinker_order_id"].ToString();
            txtMall_order_id.Text = row["mall_order_id"].ToString();
            txtMall_name.Text = row["mall_name"].ToString();
            txtBaesong_status.Text = row["baesong_status"].ToString();
            txtOrder_name.Text = row["order_name"].ToString();
            txtOrder_tel.Text = row["order_tel"].ToString();
            txtOrder_cel.Text = row["order_cel"].ToString();
            txtOrder_email.Text = row["order_email"].ToString();
            txtReceive.Text = row["receive"].ToString();
            txtReceive_tel.Text = row["receive_tel"].ToString();
            txtReceive_cel.Text = row["receive_cel"].ToString();
            txtReceive_zipcode.Text = row["receive_zipcode"].ToString();
            txtReceive_addr.Text = row["receive_addr"].ToString();

            if (cmbDelivery.ItemsSource != null)
            {
                string sDelivery = string.Empty;

                sDelivery = row["delivery"].ToString();
                // An empty courier selects the "-1" placeholder. For example, delivery "" gives
                // SelectedValue "-1" and a baseline m_sBefDelivery of "", while delivery "5" gives
                // "5" for both.
                if (sDelivery == "")
                {
                    sDelivery = "-1";
                }

                cmbDelivery.SelectedValue = sDelivery;
                txtDelivery_invoice.Text = row["delivery_invoice"].ToString();

                if (sDelivery == "-1")
                {
                    m_sBefDelivery = "";
                }
                else
                {
                    m_sBefDelivery = sDelivery;
                }
                
                m_sBefInvoice = row["delivery_invoice"].ToString();
            }

            return true;
        }

        // 폼 입력된 정보를 Data에 반영한다.
        private bool AssignData()
        {
            // Each editable box goes into its same-named column of row 0 through ChangedAssign.
            DataRow row = m_dtTable.Rows[0];

            J3Main.DbObject.TableBase.ChangedAssign(row, "order_name", txtOrder_name.Text);
            J3Main.DbObject.TableBase.ChangedAssign(row, "order_tel", txtOrder_tel.Text);
            J3Main.DbObject.TableBase.ChangedAssign(row, "order_cel", txtOrder_cel.Text);
            J3Main.DbObject.TableBase.ChangedAssign(row, "order_email", txtOrder_email.Text);

            J3Main.DbObject.TableBase.ChangedAssign(row, "receive", txtReceive.Text);
            J3Main.DbObject.TableBase.ChangedAssign(row, "receive_tel", txtReceive_tel.Text);
            J3Main.DbObject.TableBase.ChangedAssign(row, "receive_cel", txtReceive_cel.Text);
            J3Main.DbObject.TableBase.ChangedAssign(row, "receive_zipcode", txtReceive_zipcode.Text);
            J3Main.DbObject.TableBase.ChangedAssign(row, "receive_addr", txtReceive_addr.Text);

            if (cmbDelivery.ItemsSource != null)
            {
                string sDelivery = string.Empty;

                // SelectedValue is null if nothing is selected; the stored courier is then kept.
                sDelivery = cmbDelivery.SelectedValue == null ? row["delivery"].ToString() : cmbDelivery.SelectedValue.ToString();
                // Converting the placeholder back to "" matches the baseline format, so leaving
                // "no courier" selected on a row without one counts as unchanged in btnSave_Click.
                if (sDelivery == "-1")
                {
                    sDelivery = "";
                }

                J3Main.DbObject.TableBase.ChangedAssign(row, "delivery", sDelivery);
                J3Main.DbObject.TableBase.ChangedAssign(row, "delivery_invoice", txtDelivery_invoice.Text);
            }

            return true;
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            string sShoplinkerID = string.Empty;
            string sError = string.Empty;

            // An empty configured account ID stops the save before any row data is touched.
            sShoplinkerID = GVar.ConfigDB.GetValue("샵링커계정아이디", "");
            if (sShoplinkerID == "")
            {
                MessageBox.Show("샵링커계정아이디가 입력되지 않았습니다.\n\n" +
                                "[기초등록]-[환경설정]의\n[1-9.기타]탭에 있는 [샵링커계정ID]값을 입력하세요",
                                Properties.Resources.Str01055);
                return;
            }

            // Focus is moved onto the save button, away from whichever edit control had it, before
            // AssignData reads the controls.
            if (!btnSave.IsFocused)
            {
                btnSave.Focus();
            }

            if (!AssignData())
            {
                return;
            }

            if (cmbDelivery.ItemsSource != null)
            {
                // 배송처리정보 변경시 정보가 바뀌었는 경우에만 아래 처리...
                if (m_dtTable.Rows[0]["delivery"].ToString() != m_sBefDelivery || m_dtTable.Rows[0]["delivery_invoice"].ToString() != m_sBefInvoice)
                {
                    if (m_dtTable.Rows[0]["delivery"].ToString() == "")
                    {
                        System.Windows.MessageBox.Show("배송처리정보 수정시 택배사는 필수사항입니다.", J3Main.Properties.Resources.Str01055);
                        cmbDelivery.Focus();

                        return;
                    }

                    if (m_dtTable.Rows[0]["delivery_invoice"].ToString() == "")
                    {
                        System.Windows.MessageBox.Show("배송처리정보 수정시 송장정보는 필수사항입니다.", J3Main.Properties.Resources.Str01055);
                        txtDelivery_invoice.Focus();

                        return;
                    }

                    MessageBox.Show("주문자료의 송장정보를 변경합니다.\n\n" +
                                    "하지만 쇼핑몰쪽에는 송장번호 변경처리를 지원하지 않으므로\n\n" +
                                    "쇼핑몰에는 직접 변경처리를 하셔야 합니다.\n\n",
                                    Properties.Resources.Str01055);

                    sError = "";
                    // This call receives the order ID, the combo's display text, the courier code
                    // and the invoice. A failure only shows sError; saving still continues to
                    // SLOrderModify.
                    if (!J3Main.BaseClasses.ModShopLinker.SLLinkDelivery(m_dtTable.Rows[0]["shoplinker_order_id"].ToString(), cmbDelivery.Text.ToString(),
                                                                    m_dtTable.Rows[0]["delivery"].ToString(),  m_dtTable.Rows[0]["delivery_invoice"].ToString(), false, out sError))
                    {
                        System.Windows.MessageBox.Show(sError, J3Main.Properties.Resources.Str01055);
                    }
                }
            }


            sError = "";
            // If SLOrderModify fails, the window stays open with DialogResult unset, so closing it
            // afterwards still goes through the unsaved-changes prompt.
            if (!J3Main.BaseClasses.ModShopLinker.SLOrderModify(sShoplinkerID, m_dtTable.Rows[0], false, out sError))
            {
                MessageBox.Show(sError);
                return;
            }

            MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner, false, 1000);
            // DataTable.Copy gives the caller the edited data apart from m_dtTable. Setting
            // DialogResult true closes a ShowDialog window and makes Window_Closing skip its
            // prompt.
            m_Return = m_dtTable.Copy();

            this.DialogResult = true;
        }

        private void btnZipCode_Click(object sender, RoutedEventArgs e)
        {
            MjWpfForms.ZipCode.ZipCodeFinder.ShowDialog(txtReceive_zipcode, txtReceive_addr);
        }

        private void txtReceive_zipcode_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter opens the zip finder only when the box has text and reports IsModified;
            // otherwise MyMoveFocus may take the key for focus movement.
            if (e.Key == Key.Return && (txtReceive_zipcode.Text != string.Empty) && (txtReceive_zipcode.IsModified))
            {
                e.Handled = true;
                MjWpfForms.ZipCode.ZipCodeFinder.ShowDialog(txtReceive_zipcode, txtReceive_addr);
            }
            else if (Modules.ControlsUtil.MyMoveFocus(sender, e, true))
            {
                e.Handled = true;
            }
        }

        #region 폼 전역 변수 Properties 정의
        /// <summary>
        /// 주문 정보 DataTable
        /// </summary>
        public DataTable m_dtTable { get; set; }
        
        /// <summary>
        /// 주문 정보 반영된 DataRow를 복사한 DataTable
        /// </summary>
        public DataTable m_Return { get; set; }
        
        /// <summary>
        /// 주문SEQ
        /// </summary>
        public string m_OrderID { get; set; }

        /// <summary>
        /// 샵ID
        /// </summary>
        public string m_ShopID { get; set; }
        #endregion
    }
}
