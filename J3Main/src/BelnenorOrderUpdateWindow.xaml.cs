/*
 * Edits a single sale order detail row for either a door leaf (type 1) or a door frame (type 2) in
 * a modal window. The constructor keeps the caller's detail and master rows. Window_Loaded sets
 * input limits and panel colours, hides the other type's group, and copies the row into the
 * controls through RefreshData. Window_ContentRendered then closes the window if the user lacks
 * edit authority. Saving, by the button or by F2, runs AssignData, IsValid and DbUpdate in that
 * order and closes with DialogResult true; any other close re-runs AssignData and asks before
 * discarding changes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;
using J3Main.DbObject;
using J3Main.Modules;
using MjWpfControls;
using MjWpfForms;
using MjWpfForms.ZipCode;
using System.Data;
using System.ComponentModel;

namespace J3Main
{
    /// <summary>
    /// BelnenorOrderUpdateWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class BelnenorOrderUpdateWindow : Window
    {
        private IConfigManager m_cfgForm;
        /// <summary>
        /// Table helper built for sale mode; it validates the edited row and writes it together
        /// with its master row.
        /// </summary>
        private SaleOrderDetTable m_dbObject;
        private DataRow m_dtRowMst;
        private DataRow m_dtRow;
        /// <summary>
        /// Value 1 picks the door layout and 2 the frame layout; Window_Loaded treats any value
        /// other than 1 as a frame, while the title and authority id are only set for 1 or 2.
        /// </summary>
        private Int32 m_iBelnenorType=0;
        /// <summary>
        /// Becomes true only after RefreshData has filled the controls, so a window closed during
        /// loading never copies empty controls into the row.
        /// </summary>
        private bool m_bDataLoaded = false;

        public BelnenorOrderUpdateWindow(Int32 _iBelnenorType, DataRow _nRow, DataRow _dtRowMst)
        {
            InitializeComponent();
            m_dtRow = _nRow;
            m_dtRowMst = _dtRowMst;
            m_iBelnenorType = _iBelnenorType;

            m_dbObject = new SaleOrderDetTable(GVar.Db, BizMode.SALE, BelnenorMakeType.BASIC);

            // Config entry keyed by the class name and handed to both the common load and closing
            // helpers.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);

            if (m_iBelnenorType == 1)
            {
                this.Title = "문짝정보수정";
            }
            else if (m_iBelnenorType == 2)
            {
                this.Title = "문틀정보수정";
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load step fails, the window closes before the fields are filled and
            // m_bDataLoaded stays false.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm)) { this.Close(); return; }

            txtBelnenor_key_p.MaxLength = 30;
            txtBelnenor_front.MaxLength = 20;
            txtBelnenor_back.MaxLength = 20;
            txtBelnenor_door_norm.MaxLength = 40;
            txtBelnenor_hingebar.MaxLength = 30;
            txtBelnenor_habu.MaxLength = 30;
            txtBelnenor_gap.MaxLength = 30;
            txtBelnenor_pin_p.MaxLength = 30;
            txtBelnenor_key_k.MaxLength = 30;
            txtBelnenor_anka_k.MaxLength = 30;
            txtBelnenor_paint_text.MaxLength = 30;
            txtSiteaddr.MaxLength = 100;

            //소수점 길이 지정
            this.txtBelnenor_width.DecimalPlaces = 0;
            this.txtBelnenor_height.DecimalPlaces = 0;
            this.txtBelnenor_thickness.DecimalPlaces = 0;

            // Dimensions are whole numbers, while the three quantities use the globally configured
            // number of quantity decimals.
            this.txtBelnenor_left_qty.DecimalPlaces = GVar.ConfigDB.OptQtyDecNum;
            this.txtBelnenor_right_qty.DecimalPlaces = GVar.ConfigDB.OptQtyDecNum;
            this.txtBelnenor_both_qty.DecimalPlaces = GVar.ConfigDB.OptQtyDecNum;


            // The door layout shows only grb_type1 on the BUY background; the frame layout shows
            // only grb_type2 on the BOTH background.
            if (m_iBelnenorType == 1) //문짝
            {
                ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.BUY, true);
                ControlsUtil.SetDocumentPanelBackground(grp_base, BizMode.BUY, true);
                ControlsUtil.SetDocumentPanelBackground(grb_type1, BizMode.BUY, true);
                ControlsUtil.SetDocumentPanelBackground(grb_type2, BizMode.BUY, true);
                this.grb_type2.Visibility = Visibility.Collapsed;
            }
            else //문틀
            {
                ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.BOTH, true);
                ControlsUtil.SetDocumentPanelBackground(grp_base, BizMode.BOTH, true);
                ControlsUtil.SetDocumentPanelBackground(grb_type1, BizMode.BOTH, true);
                ControlsUtil.SetDocumentPanelBackground(grb_type2, BizMode.BOTH, true);
                this.grb_type1.Visibility = Visibility.Collapsed;
            }
            if (!RefreshData()) { this.Close(); return; }
            // Set only after the controls hold the row's values, so the closing check compares
            // real data.
            m_bDataLoaded = true;
            this.txtBelnenor_width.Focus();
        }

        /// <summary>
        /// Runs on every close, including after a successful save; the unsaved-changes prompt is
        /// skipped when DialogResult is already true or the fields were never filled, so the save
        /// path closes without asking.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (this.DialogResult != true && m_bDataLoaded)
            {
                // Writes the current control values into the caller's row. The row's state then
                // decides whether a confirmation is needed; choosing No cancels the close.
                if (AssignData())
                {
                    if (m_dtRow.RowState == DataRowState.Modified)
                    {
                        if (MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, Properties.Resources.Str04011) == MessageBoxResult.No)
                        {
                            e.Cancel = true;
                            return;
                        }
                    }
                }
            }
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 with no modifier goes through the same click handler, so it follows the same
            // assign, validate and update path as the button.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // For a type other than 1 or 2 the id stays empty and is passed to CheckAuth as is.
            string sAuthId = string.Empty;
            if (m_iBelnenorType == 1)//문짝
            {
                sAuthId = BizMode.SALE.ToString() + "_Door";
            }
            else if (m_iBelnenorType == 2)//문틀
            {
                sAuthId = BizMode.SALE.ToString() + "_Frame";
            }
            // Runs after the window content is shown; closing here goes through Window_Closing
            // with m_bDataLoaded already true.
            if (!GVar.Auth.CheckAuth("SaleOrderSaveUC", sAuthId, AuthorityType.EDIT, false, true, true))
            {
                Close(); return;
            }
        }

        private bool RefreshData()
        {
            // ToString turns a DBNull column into an empty string, so null text columns show as
            // blank fields.
            txtBelnenor_key_p.Text = m_dtRow["belnenor_key_p"].ToString();
            txtBelnenor_front.Text = m_dtRow["belnenor_front"].ToString();
            txtBelnenor_back.Text = m_dtRow["belnenor_back"].ToString();
            txtBelnenor_door_norm.Text = m_dtRow["belnenor_door_norm"].ToString();
            txtBelnenor_hingebar.Text = m_dtRow["belnenor_hingebar"].ToString();
            txtBelnenor_habu.Text = m_dtRow["belnenor_habu"].ToString();
            txtBelnenor_gap.Text = m_dtRow["belnenor_gap"].ToString();
            txtBelnenor_pin_p.Text = m_dtRow["belnenor_pin_p"].ToString();
            txtBelnenor_key_k.Text = m_dtRow["belnenor_key_k"].ToString();
            txtBelnenor_anka_k.Text = m_dtRow["belnenor_anka_k"].ToString();
            txtBelnenor_paint_text.Text = m_dtRow["belnenor_paint_text"].ToString();

            txtBelnenor_width.Text = m_dtRow["belnenor_width"].ToString();
            txtBelnenor_height.Text = m_dtRow["belnenor_height"].ToString();
            txtBelnenor_thickness.Text = m_dtRow["belnenor_thickness"].ToString();
            txtBelnenor_left_qty.Text = m_dtRow["belnenor_left_qty"].ToString();
            txtBelnenor_right_qty.Text = m_dtRow["belnenor_right_qty"].ToString();
            txtBelnenor_both_qty.Text = m_dtRow["belnenor_both_qty"].ToString();

            txtSiteaddr.Text = m_dtRow["siteaddr"].ToString();

            // The direct casts need these bool columns to hold a value; a DBNull here throws
            // InvalidCastException.
            chkBelnenor_pin_f.IsChecked = (bool)m_dtRow["belnenor_pin_f"];
            chkBelnenor_cover.IsChecked = (bool)m_dtRow["belnenor_cover"];
            chkBelnenor_lacquer.IsChecked = (bool)m_dtRow["belnenor_lacquer"];
            chkBelnenor_baegob.IsChecked = (bool)m_dtRow["belnenor_baegob"];
            chkBelnenor_condens.IsChecked = (bool)m_dtRow["belnenor_condens"];

            return true;
        }

        private bool AssignData()
        {
            TableBase.ChangedAssign(m_dtRow, "belnenor_key_p", txtBelnenor_key_p.Text);
            TableBase.ChangedAssign(m_dtRow, "belnenor_front", txtBelnenor_front.Text);
            TableBase.ChangedAssign(m_dtRow, "belnenor_back", txtBelnenor_back.Text);
            TableBase.ChangedAssign(m_dtRow, "belnenor_door_norm", txtBelnenor_door_norm.Text);
            TableBase.ChangedAssign(m_dtRow, "belnenor_hingebar", txtBelnenor_hingebar.Text);
            TableBase.ChangedAssign(m_dtRow, "belnenor_habu", txtBelnenor_habu.Text);
            TableBase.ChangedAssign(m_dtRow, "belnenor_gap", txtBelnenor_gap.Text);
            TableBase.ChangedAssign(m_dtRow, "belnenor_pin_p", txtBelnenor_pin_p.Text);
            TableBase.ChangedAssign(m_dtRow, "belnenor_key_k", txtBelnenor_key_k.Text);
            TableBase.ChangedAssign(m_dtRow, "belnenor_anka_k", txtBelnenor_anka_k.Text);
            TableBase.ChangedAssign(m_dtRow, "belnenor_paint_text", txtBelnenor_paint_text.Text);
            // Numeric fields pass the control's Value rather than its Text, so the row receives
            // the parsed number.
            TableBase.ChangedAssign(m_dtRow, "belnenor_width", txtBelnenor_width.Value);
            TableBase.ChangedAssign(m_dtRow, "belnenor_height", txtBelnenor_height.Value);
            TableBase.ChangedAssign(m_dtRow, "belnenor_thickness", txtBelnenor_thickness.Value);
            TableBase.ChangedAssign(m_dtRow, "belnenor_left_qty", txtBelnenor_left_qty.Value);
            TableBase.ChangedAssign(m_dtRow, "belnenor_right_qty", txtBelnenor_right_qty.Value);
            TableBase.ChangedAssign(m_dtRow, "belnenor_both_qty", txtBelnenor_both_qty.Value);
            TableBase.ChangedAssign(m_dtRow, "siteaddr", txtSiteaddr.Text);
            TableBase.ChangedAssign(m_dtRow, "belnenor_pin_f", chkBelnenor_pin_f.IsChecked);
            TableBase.ChangedAssign(m_dtRow, "belnenor_cover", chkBelnenor_cover.IsChecked);
            TableBase.ChangedAssign(m_dtRow, "belnenor_lacquer", chkBelnenor_lacquer.IsChecked);
            TableBase.ChangedAssign(m_dtRow, "belnenor_baegob", chkBelnenor_baegob.IsChecked);
            TableBase.ChangedAssign(m_dtRow, "belnenor_condens", chkBelnenor_condens.IsChecked);
            return true;
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (!btnSave.IsFocused) { btnSave.Focus(); }
            // The order matters: the row must hold the edited values before IsValid checks it and
            // DbUpdate writes it.
            if (!AssignData()) { return; }
            if (!IsValid()) { return; }
            if (!DbUpdate()) { MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL); return; }

            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner, false, 1000);
            // Setting DialogResult closes the modal window, and Window_Closing then skips the
            // unsaved-changes prompt.
            this.DialogResult = true;
        }

        private bool IsValid()
        {
            // On failure, shows the table's message if there is one and focuses the control mapped
            // from the failing field name.
            if (!m_dbObject.IsValidInput(SaveMode.EDIT, m_dtRow))
            {
                if (m_dbObject.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(m_dbObject.LastInvalidErrMessage);
                }
                Control cont = ControlsUtil.GetControlByFieldName(m_dbObject.LastInvalidErrField, this);
                if (cont != null && cont.Focusable) { cont.Focus(); }
                return false;
            }
            return true;

        }

        private bool DbUpdate()
        {
            // pnorm is rebuilt just before the update so it is stored with the same row write.
            SetPnormChange();
            return m_dbObject.UpdateRow(m_dtRow, m_dtRowMst, true, DataInputPath.NONE);
        }

        /// <summary>
        /// Builds the pnorm text from the controls rather than the row. For a door, the non-empty
        /// front and back texts are joined by "/" and then width*height is appended; for example,
        /// front A, back B, width 900 and height 2100 give A/B/900*2100, or 900*2100 when both
        /// texts are empty. For a frame it is thickness followed by "바/" and then width*height, so
        /// a thickness of 40 gives 40바/900*2100.
        /// </summary>
        private void SetPnormChange()
        {
            string pnorm = string.Empty;
            if (m_iBelnenorType == 1)//문짝
            {
                if (txtBelnenor_front.Text != "")
                { pnorm = txtBelnenor_front.Text; }
                if (txtBelnenor_back.Text != "")
                {
                    if (pnorm == "")
                    { pnorm = txtBelnenor_back.Text; }
                    else
                    { pnorm = pnorm + "/" + txtBelnenor_back.Text; }
                }
                if (pnorm == "") {
                    pnorm = txtBelnenor_width.Value.ToString() + "*" + txtBelnenor_height.Value.ToString();
                }
                else
                {
                    pnorm = pnorm + "/" + txtBelnenor_width.Value.ToString() + "*" + txtBelnenor_height.Value.ToString();
                }
            }
            else {
                pnorm = txtBelnenor_thickness.Value.ToString() + "바/" + txtBelnenor_width.Value.ToString() + "*" + txtBelnenor_height.Value.ToString();
            }

            TableBase.ChangedAssign(m_dtRow, "pnorm", pnorm);
        }

        private void btnZipCode_Click(object sender, RoutedEventArgs e)
        {
            string sZipCode, sAddr,sAddrDetail;
            if (ZipCodeFinder.ShowDialog(out sZipCode, out sAddr, out sAddrDetail))
            {
                // Formats the address as "(zip) address detail"; TrimEnd drops the trailing space
                // when the detail part is empty.
                string addr = "(" + sZipCode + ") " + sAddr + " " + sAddrDetail;
                this.txtSiteaddr.Text = addr.TrimEnd();
            }
        }

        private void txtSiteaddr_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter on a non-empty, edited address opens the zip code search instead of moving
            // focus; other keys go to MyMoveFocus, which may handle them as focus navigation.
            if (e.Key == Key.Return && txtSiteaddr.Text != string.Empty && txtSiteaddr.IsModified)
            {
                e.Handled = true;
                string sZipCode, sAddr, sAddrDetail;
                if (ZipCodeFinder.ShowDialog(out sZipCode, out sAddr, out sAddrDetail))
                {
                    string addr = "(" + sZipCode + ") " + sAddr + " " + sAddrDetail;
                    this.txtSiteaddr.Text = addr.TrimEnd();
                }
            }
            else if (ControlsUtil.MyMoveFocus(sender, e, true))
            {
                e.Handled = true;
            }
        }
    }
}
