/*
 * Copies the shop settings into the shop table and handles the customer window's picture slots,
 * business-number and integrated-system lookups, trace panels and edit-log button. Most handlers
 * read or write the first row of m_dtTable, so that row must be loaded before any of them runs.
 * AssignData_Shop writes to m_dtTable_Shop's first row instead. The picture handlers set
 * pic1_change or pic2_change on the customer row when a slot changes. The lookup handler writes
 * bcnccode and related columns there. selectAnimalTrace rebuilds the trace panels from the same
 * row each time a kind radio button is checked.
 */
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using Microsoft.Win32;
using MjLib;
using System;
using System.Collections;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;


namespace J3Main
{
    public partial class CustomersSaveWindow : Window, IComponentConnector
    {
        /// <summary>
        /// Copies the shop controls into the first row of the shop table and returns true. Any
        /// exception, such as an empty table making Rows[0] throw, is reported through
        /// GMod.ExceptionCommon and the method returns false, so the caller can stop the save.
        /// </summary>
        private bool AssignData_Shop()
        {
            try
            {
                DataRow dataRow = this.m_dtTable_Shop.Rows[0];
                // The nullable IsChecked value is passed as it is, so an indeterminate check box
                // hands null to ChangedAssign.
                TableBase.ChangedAssign(dataRow, "sms_ok", this.ChkSms_OkYn.IsChecked);
                TableBase.ChangedAssign(dataRow, "mail_ok", this.ChkMail_OkYn.IsChecked);
                TableBase.ChangedAssign(dataRow, "deli_free", this.ChkDeli_FreeYn.IsChecked);
                // The stored level is the combo index plus one. The first item gives 1 and the
                // third gives 3; with no selection the index is -1, so 0 is stored.
                int level = this.cmbMb_lv.SelectedIndex;
                ++level;
                TableBase.ChangedAssign(dataRow, "mb_lv", level);
                // Only index 0 stores false. Every other index, including -1 for no selection,
                // stores true.
                if (this.cmbPer_biz_type.SelectedIndex == 0)
                {
                    TableBase.ChangedAssign(dataRow, "per_biz_type", false);
                }
                else
                {
                    TableBase.ChangedAssign(dataRow, "per_biz_type", true);
                }
                // The paybox columns are written only when the AddYummy5987 setting is on;
                // otherwise the row keeps their existing values.
                if (GVar.ConfigDB.AddYummy5987)
                {
                    TableBase.ChangedAssign(dataRow, "paybox_yn", this.ChkPaybox_yn.IsChecked);
                    TableBase.ChangedAssign(dataRow, "paybox_domain", this.txtPaybox_domain.Text);
                }
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex, true, string.Empty);
                return false;
            }
            return true;
        }

        private void chkTaxBasicSet_Click(object sender, RoutedEventArgs e)
        {
            // Nullable ToString gives "True" or "False", or an empty string when the box is
            // indeterminate; that text is saved under the fixed configuration key.
            this.m_cfgForm.SetValue("거래처_기본정로전자계산서정보등록", this.chkTaxBasicSet.IsChecked.ToString());
        }

        /// <summary>
        /// Shows a fixed informational message, with the application product name as its caption.
        /// </summary>
        private void btnCompSnMsg_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation("해당 기능은 입력한 사업자번호를\n\n국세청홈텍스에 직접 조회하여\n\n폐업 및 사업자등록여부를 확인하는 기능입니다.", GMod.GetApplicationProductName());
        }

        /// <summary>
        /// Sends the typed business number to GetCrnRequest.CheckCrnYn_API and shows the outcome in
        /// a message box. An empty box only asks for input.
        /// </summary>
        private void btnCompSn_Click(object sender, RoutedEventArgs e)
        {
            string compSn = string.Empty;
            string resultMessage = string.Empty;
            compSn = this.txtCompSn.Text.ToString();
            if (compSn != "")
            {
                // Hyphens are removed before counting, so "123-45-67890" counts as ten characters
                // and passes. Anything longer than ten falls through with no call and no message.
                if (compSn.Replace("-", "").Length <= 10)
                {
                    // The static flag on GetCrnRequest is set before every check call.
                    GetCrnRequest.m_bCheckCrnYn = true;
                    // resultMessage carries the service's message on success and the error text on
                    // failure, so it is shown in both branches.
                    int checkResult = GetCrnRequest.CheckCrnYn_API(compSn, out resultMessage) ? 1 : 0;
                    if (checkResult == 0)
                    {
                        MessageBox.Show("폐업유무 확인이 실패하였습니다." + Environment.NewLine + resultMessage, Properties.Resources.Str01055);
                    }
                    else
                    {
                        MessageBox.Show(resultMessage, Properties.Resources.Str01055);
                    }
                }
            }
            else
            {
                MessageBox.Show("사업자등록번호를 입력하세요.", Properties.Resources.Str01055);
            }
        }

        /// <summary>
        /// Both picture buttons share Image_Serch and differ only in which Image control they pass.
        /// </summary>
        private void btnPic1_Click(object sender, RoutedEventArgs e)
        {
            this.Image_Serch(this.img1);
        }

        private void btnPic2_Click(object sender, RoutedEventArgs e)
        {
            this.Image_Serch(this.img2);
        }

        /// <summary>
        /// Works in two modes. When the slot already has a picture, it opens that picture's local
        /// file through the shell. When the slot is empty, it lets the user pick a file, loads it
        /// into the slot and marks the matching change column on the customer row.
        /// </summary>
        private void Image_Serch(Image _img)
        {
            if (_img.Source != null)
            {
                string fileName = string.Empty;
                string prefix = "";
                // The cast assumes the slot only ever holds a BitmapImage, as the pick branch
                // below assigns.
                BitmapImage source = (BitmapImage)_img.Source;
                // Sources whose text starts with "pack" are not opened. Only other sources are
                // resolved to a local path and started, and only if that file exists.
                if (source.ToString().Substring(0, 4) != "pack")
                {
                    fileName = source.UriSource.LocalPath;
                    if (File.Exists(fileName))
                        Process.Start(prefix + fileName);
                }
            }
            else
            {
                OpenFileDialog openFileDialog = new OpenFileDialog();
                openFileDialog.FileName = "Images";
                openFileDialog.DefaultExt = ".jpg";
                openFileDialog.Filter = "JPEG |*.jpg|GIF |*.gif|BMP |*.bmp|PNG |*.png|All files|*.*";
                bool? dialogResult = openFileDialog.ShowDialog();
                // Continues only when the dialog returned true; cancel or close leaves the slot
                // untouched.
                if (!(dialogResult.GetValueOrDefault() == true & dialogResult.HasValue))
                    return;
                string fileName = openFileDialog.FileName;
                BitmapImage bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.UriSource = new Uri(fileName);
                bitmapImage.EndInit();
                // Freezing makes the bitmap read-only, which lets WPF share it across threads.
                bitmapImage.Freeze();
                // The size check runs only when m_bImageFtp is set. The file's size, converted by
                // GMod.GetFileSizeTrans, must not exceed 20480. A larger file shows a message and
                // returns before the slot or the row is changed.
                if (this.m_bImageFtp)
                {
                    long fileSize = GMod.GetFileSize(bitmapImage.UriSource.LocalPath);
                    if ((double)GMod.GetFileSizeTrans((double)fileSize, 0) > 20480.0)
                    {
                        MessageBox.Show(Properties.Resources.Str05940 + "\n" + Properties.Resources.Str05941, Properties.Resources.Str01055);
                        return;
                    }
                }
                // Tag keeps the image's source text alongside the displayed bitmap. The delete
                // handlers reset it to an empty string.
                _img.Source = (ImageSource)bitmapImage;
                _img.Tag = ((ImageSource)bitmapImage).ToString();
                DataRow row = this.m_dtTable.Rows[0];
                string imageName = _img.Name.ToString();
                // The control's Name picks the flag column: img1 sets pic1_change and img2 sets
                // pic2_change. Any other name returns after the slot has been updated, without
                // marking the row.
                if (imageName != null)
                {
                    if (!(imageName == "img1"))
                    {
                        if (!(imageName == "img2"))
                            return;
                        row["pic2_change"] = 1;
                    }
                    else
                        row["pic1_change"] = 1;
                }
            }
        }

        /// <summary>
        /// Clears picture slot 1. It sets pic1_change only if there was a picture, so deleting an
        /// already empty slot leaves the row unmarked.
        /// </summary>
        private void btnDelete1_Click(object sender, RoutedEventArgs e)
        {
            bool hadPicture = true;
            if (this.img1.Source == null)
                hadPicture = false;
            if (hadPicture)
                this.m_dtTable.Rows[0]["pic1_change"] = 1;
            this.img1.Source = (ImageSource)null;
            this.img1.Tag = string.Empty;
        }

        /// <summary>
        /// Same as btnDelete1_Click, for slot 2 and pic2_change.
        /// </summary>
        private void btnDelete2_Click(object sender, RoutedEventArgs e)
        {
            bool hadPicture = true;
            if (this.img2.Source == null)
                hadPicture = false;
            if (hadPicture)
                this.m_dtTable.Rows[0]["pic2_change"] = 1;
            this.img2.Source = (ImageSource)null;
            this.img2.Tag = string.Empty;
        }

        private void cmbintype_nm_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int count = e.RemovedItems.Count;
        }

        private void cmbinplace_nm_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int count = e.RemovedItems.Count;
        }

        /// <summary>
        /// Each kind radio passes its Tag text to selectAnimalTrace. The Tag must be set, or
        /// ToString throws before the call.
        /// </summary>
        private void radOptCattle_Checked(object sender, RoutedEventArgs e)
        {
            this.selectAnimalTrace(this.radOptCattle.Tag.ToString());
        }

        private void radOptPig_Checked(object sender, RoutedEventArgs e)
        {
            this.selectAnimalTrace(this.radOptPig.Tag.ToString());
        }

        private void radOptBoth_Checked(object sender, RoutedEventArgs e)
        {
            this.selectAnimalTrace(this.radOptBoth.Tag.ToString());
        }

        /// <summary>
        /// Looks up the customer in the integrated system and fills the code, the four labels and
        /// three customer-row columns from m_modmdeq.Mdeqcustinfo.
        /// </summary>
        private void btnbcncCode_Click(object sender, RoutedEventArgs e)
        {
            // Credentials come back as a row with the id in column 0 and the password in column 1.
            // A missing row or a failed token request returns silently, before any lookup.
            DataRow credentials = this.m_modmdeq.ObtainIdandPw();
            if (credentials == null || !this.m_modmdeq.ObtainAccessToken(credentials[0].ToString(), credentials[1].ToString(), false))
                return;
            // An empty code box searches by business number and company name. A typed code is
            // looked up directly instead.
            if (this.txtbcncCode.Text == string.Empty)
            {
                if (this.m_modmdeq.Obtainbcnc(this.txtCompSn.Text, this.txtCompName.Text))
                {
                    // A name mismatch only shows a warning. The returned data is still copied in
                    // afterwards.
                    if (this.m_modmdeq.Mdeqcustinfo.companyName.ToString() != this.txtCompName.Text)
                        MsgBox.ShowInformation(this, "입력된 거래처[" + this.txtCompName.Text + "]가 통합정보시스템에 조회된 거래처[" + this.m_modmdeq.Mdeqcustinfo.companyName.ToString() + "]와 다릅니다.", "");
                    this.txtbcncCode.Text = this.m_modmdeq.Mdeqcustinfo.bcncCode;
                    this.labMdeqcompanyName.Content = this.m_modmdeq.Mdeqcustinfo.companyName;
                    this.labMdeqentpAddr.Content = this.m_modmdeq.Mdeqcustinfo.entpAddr;
                    this.labMdeqbcncCobDetailName.Content = this.m_modmdeq.Mdeqcustinfo.bcncCobDetailName;
                    this.labMdeqbcncCobFlagCodeNm.Content = this.m_modmdeq.Mdeqcustinfo.bcncCobFlagCodeNm;
                    DataRow row = this.m_dtTable.Rows[0];
                    row["bcnccode"] = this.m_modmdeq.Mdeqcustinfo.bcncCode;
                    row["bcnccobdetailname"] = this.m_modmdeq.Mdeqcustinfo.bcncCobDetailName;
                    row["bcnccobflagcodenm"] = this.m_modmdeq.Mdeqcustinfo.bcncCobFlagCodeNm;
                    // m_IsRenlevikChk is set only after a successful lookup has been copied into
                    // the row.
                    this.m_IsRenlevikChk = true;
                }
                else
                {
                    MsgBox.ShowInformation(this, "통합정보시스템의 데이터베이스에 입력된 거래처와 사업자등록번호로 등록된 거래처를 찾지 못했습니다. \r\n통합정보시스템에서 거래처코드를 찾아서 직접입력해주세요.", "");
                }
            }
            else if (this.m_modmdeq.Obtainbcnc(this.txtbcncCode.Text, 1))
            {
                if (this.m_modmdeq.Mdeqcustinfo.companyName.ToString() != this.txtCompName.Text)
                    MsgBox.ShowInformation(this, "입력된 거래처[" + this.txtCompName.Text + "]가 통합정보시스템에 조회된 거래처[" + this.m_modmdeq.Mdeqcustinfo.companyName.ToString() + "]와 다릅니다.", "");
                this.txtbcncCode.Text = this.m_modmdeq.Mdeqcustinfo.bcncCode;
                this.labMdeqcompanyName.Content = this.m_modmdeq.Mdeqcustinfo.companyName;
                this.labMdeqentpAddr.Content = this.m_modmdeq.Mdeqcustinfo.entpAddr;
                this.labMdeqbcncCobDetailName.Content = this.m_modmdeq.Mdeqcustinfo.bcncCobDetailName;
                this.labMdeqbcncCobFlagCodeNm.Content = this.m_modmdeq.Mdeqcustinfo.bcncCobFlagCodeNm;
                DataRow row = this.m_dtTable.Rows[0];
                row["bcnccode"] = this.m_modmdeq.Mdeqcustinfo.bcncCode;
                row["bcnccobdetailname"] = this.m_modmdeq.Mdeqcustinfo.bcncCobDetailName;
                row["bcnccobflagcodenm"] = this.m_modmdeq.Mdeqcustinfo.bcncCobFlagCodeNm;
                this.m_IsRenlevikChk = true;
            }
            else
            {
                // A failed lookup of a typed code clears the box, so a code that was not found is
                // not kept.
                this.txtbcncCode.Text = string.Empty;
            }
        }

        private void txtbcncCode_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Rebuilds the trace panels for the kind text "0" to "3" passed by the radio handlers; any
        /// other text changes nothing. Nothing happens unless the AddonAnimalTrace setting is on.
        /// Each case sets which panels are visible, fills the combos and then selects the entries
        /// that match the customer row.
        /// </summary>
        private void selectAnimalTrace(string cmbTag)
        {
            if (!GVar.ConfigDB.AddonAnimalTrace)
                return;
            if (cmbTag != null)
            {
                switch (cmbTag)
                {
                    // Case "0" resets every combo to its first entry, disables the three
                    // place/type combos and hides every trace panel.
                    case "0":
                        this.cmbintype_nm.SelectedIndex = 0;
                        this.cmbintype_nm.IsEnabled = false;
                        this.cmbinplace_nm.SelectedIndex = 0;
                        this.cmbinplace_nm.IsEnabled = false;
                        this.cmboutplace_nm.SelectedIndex = 0;
                        this.cmboutplace_nm.IsEnabled = false;
                        this.Intype_nm.Visibility = Visibility.Hidden;
                        this.InPlace_nm.Visibility = Visibility.Hidden;
                        this.OutPlace_nm.Visibility = Visibility.Hidden;
                        this.Cust_type.Visibility = Visibility.Hidden;
                        this.cmbcust_type.SelectedIndex = 0;
                        this.Place_nm_egg.Visibility = Visibility.Hidden;
                        this.cmbplace_nm_egg.SelectedIndex = 0;
                        this.Auth_no.Visibility = Visibility.Hidden;
                        this.Corp_type.Visibility = Visibility.Hidden;
                        this.Farm_check.Visibility = Visibility.Hidden;
                        this.Farm_no.Visibility = Visibility.Hidden;
                        break;
                    case "1":
                        // biztype must hold integer text, since int.Parse throws otherwise. A
                        // value of 0 shows the in-place panel; any other value shows the out-place
                        // panel.
                        switch (int.Parse(this.m_dtTable.Rows[0]["biztype"].ToString()))
                        {
                            case 0:
                                this.OutPlace_nm.Visibility = Visibility.Hidden;
                                this.Intype_nm.Visibility = Visibility.Hidden;
                                this.InPlace_nm.Visibility = Visibility.Visible;
                                break;
                            default:
                                this.Intype_nm.Visibility = Visibility.Hidden;
                                this.InPlace_nm.Visibility = Visibility.Hidden;
                                this.OutPlace_nm.Visibility = Visibility.Visible;
                                break;
                        }
                        // The type combo is reset and disabled, so only the place combos are
                        // editable in case "1".
                        this.cmbintype_nm.SelectedIndex = 0;
                        this.cmbintype_nm.IsEnabled = false;
                        this.cmbinplace_nm.IsEnabled = true;
                        // The in-place combo's items source is cleared before it is refilled.
                        this.cmbinplace_nm.ItemsSource = (IEnumerable)null;
                        this.cmboutplace_nm.IsEnabled = true;
                        FillComboBoxUtil.Fill(this.cmbinplace_nm, AnimalTraceBuyTable.GetFillComboBoxData("place_nm", -1, 0, "0"), FillComboBoxUtil.TopItemType.NONE, null);
                        FillComboBoxUtil.Fill(this.cmboutplace_nm, AnimalTraceBuyTable.GetFillComboBoxData("place_nm", -1, 0, "0"), FillComboBoxUtil.TopItemType.NONE, null);
                        // Selections are set after the fills because GetIndexComboBoxData returns
                        // a position within the filled list. Both place combos select from the
                        // same place_nm column.
                        this.cmbinplace_nm.SelectedIndex = AnimalTraceBuyTable.GetIndexComboBoxData("place_nm", this.m_dtTable.Rows[0]["place_nm"].ToString(), 0);
                        this.cmboutplace_nm.SelectedIndex = AnimalTraceBuyTable.GetIndexComboBoxData("place_nm", this.m_dtTable.Rows[0]["place_nm"].ToString(), 0);
                        this.Cust_type.Visibility = Visibility.Hidden;
                        this.cmbcust_type.SelectedIndex = 0;
                        this.Place_nm_egg.Visibility = Visibility.Hidden;
                        this.cmbplace_nm_egg.SelectedIndex = 0;
                        this.Auth_no.Visibility = Visibility.Hidden;
                        this.Corp_type.Visibility = Visibility.Hidden;
                        this.Farm_check.Visibility = Visibility.Hidden;
                        this.Farm_no.Visibility = Visibility.Hidden;
                        break;
                    // Case "2" follows case "1" but enables and fills the type combo too. It fills
                    // the place combos with "1" instead of "0" as the last argument. With biztype
                    // 0 it also shows the type panel under a different label.
                    case "2":
                        switch (int.Parse(this.m_dtTable.Rows[0]["biztype"].ToString()))
                        {
                            case 0:
                                this.OutPlace_nm.Visibility = Visibility.Hidden;
                                this.InPlace_nm.Visibility = Visibility.Visible;
                                this.Intype_nm.Visibility = Visibility.Visible;
                                this.lblIntype_nm.Content = "매입 구분:";
                                break;
                            default:
                                this.Intype_nm.Visibility = Visibility.Hidden;
                                this.InPlace_nm.Visibility = Visibility.Hidden;
                                this.OutPlace_nm.Visibility = Visibility.Visible;
                                break;
                        }
                        this.cmbintype_nm.IsEnabled = true;
                        this.cmbinplace_nm.IsEnabled = true;
                        this.cmboutplace_nm.IsEnabled = true;
                        // The fills come before the SelectedIndex lookups below, which index into
                        // these lists.
                        FillComboBoxUtil.Fill(this.cmbintype_nm, AnimalTraceBuyTable.GetFillComboBoxData("type_nm", -1, 0, ""), FillComboBoxUtil.TopItemType.NONE, null);
                        FillComboBoxUtil.Fill(this.cmbinplace_nm, AnimalTraceBuyTable.GetFillComboBoxData("place_nm", -1, 0, "1"), FillComboBoxUtil.TopItemType.NONE, null);
                        FillComboBoxUtil.Fill(this.cmboutplace_nm, AnimalTraceBuyTable.GetFillComboBoxData("place_nm", -1, 0, "1"), FillComboBoxUtil.TopItemType.NONE, null);
                        this.cmbintype_nm.SelectedIndex = AnimalTraceBuyTable.GetIndexComboBoxData("type_nm", this.m_dtTable.Rows[0]["type_nm"].ToString(), 0);
                        this.cmbinplace_nm.SelectedIndex = AnimalTraceBuyTable.GetIndexComboBoxData("place_nm", this.m_dtTable.Rows[0]["place_nm"].ToString(), 0);
                        this.cmboutplace_nm.SelectedIndex = AnimalTraceBuyTable.GetIndexComboBoxData("place_nm", this.m_dtTable.Rows[0]["place_nm"].ToString(), 0);
                        this.Cust_type.Visibility = Visibility.Hidden;
                        this.cmbcust_type.SelectedIndex = 0;
                        this.Place_nm_egg.Visibility = Visibility.Hidden;
                        this.cmbplace_nm_egg.SelectedIndex = 0;
                        this.Auth_no.Visibility = Visibility.Hidden;
                        this.Corp_type.Visibility = Visibility.Hidden;
                        this.Farm_check.Visibility = Visibility.Hidden;
                        this.Farm_no.Visibility = Visibility.Hidden;
                        break;
                    // Case "3" hides both place panels and shows the customer-type, second-place,
                    // auth number, corp type and farm panels. It loads their values from the row.
                    case "3":
                        // With biztype 0 the type panel is shown, its combo is enabled and its
                        // label text is changed. Any other biztype hides the panel.
                        switch (int.Parse(this.m_dtTable.Rows[0]["biztype"].ToString()))
                        {
                            case 0:
                                this.Intype_nm.Visibility = Visibility.Visible;
                                this.cmbintype_nm.IsEnabled = true;
                                this.lblIntype_nm.Content = "처리 구분:";
                                break;
                            default:
                                this.Intype_nm.Visibility = Visibility.Hidden;
                                break;
                        }
                        this.InPlace_nm.Visibility = Visibility.Hidden;
                        this.OutPlace_nm.Visibility = Visibility.Hidden;
                        // These fills pass 1 as the third argument, and the index lookups below
                        // pass 1 to match.
                        FillComboBoxUtil.Fill(this.cmbintype_nm, AnimalTraceBuyTable.GetFillComboBoxData("type_nm", -1, 1, ""), FillComboBoxUtil.TopItemType.NONE, null);
                        this.Cust_type.Visibility = Visibility.Visible;
                        this.cmbcust_type.SelectedIndex = 0;
                        FillComboBoxUtil.Fill(this.cmbcust_type, AnimalTraceBuyTable.GetFillComboBoxData("place_nm(chicken)", -1, 1, ""), FillComboBoxUtil.TopItemType.NONE, null);
                        this.Place_nm_egg.Visibility = Visibility.Visible;
                        this.cmbplace_nm_egg.SelectedIndex = 0;
                        FillComboBoxUtil.Fill(this.cmbplace_nm_egg, AnimalTraceBuyTable.GetFillComboBoxData("cust_type", -1, 1, ""), FillComboBoxUtil.TopItemType.NONE, null);
                        // cmbcust_type is selected from the row's place_nm column, and
                        // cmbplace_nm_egg from place_nm2.
                        this.cmbcust_type.SelectedIndex = AnimalTraceBuyTable.GetIndexComboBoxData("place_nm(chicken)", this.m_dtTable.Rows[0]["place_nm"].ToString(), 1);
                        this.cmbplace_nm_egg.SelectedIndex = AnimalTraceBuyTable.GetIndexComboBoxData("cust_type", this.m_dtTable.Rows[0]["place_nm2"].ToString(), 1);
                        this.cmbintype_nm.SelectedIndex = AnimalTraceBuyTable.GetIndexComboBoxData("type_nm", this.m_dtTable.Rows[0]["type_nm"].ToString(), 1);
                        this.Auth_no.Visibility = Visibility.Visible;
                        this.txtAuth_no.Text = this.m_dtTable.Rows[0]["auth_no"].ToString();
                        this.Corp_type.Visibility = Visibility.Visible;
                        // Each of the three listed codes checks its own radio button. Any other
                        // value, including an empty one, checks the None choice.
                        string corpType = this.m_dtTable.Rows[0]["corp_type"].ToString();
                        switch (corpType)
                        {
                            case "018001":
                                this.radCorp_type_ind.IsChecked = new bool?(true);
                                break;
                            case "018002":
                                this.radCorp_type_indCorp.IsChecked = new bool?(true);
                                break;
                            case "018003":
                                this.radCorp_type_Corp.IsChecked = new bool?(true);
                                break;
                            default:
                                this.radCorp_type_None.IsChecked = new bool?(true);
                                break;
                        }
                        this.Farm_check.Visibility = Visibility.Visible;
                        // "001" and "002" each check one radio button. Anything else checks
                        // radNone.
                        string farmCheck = this.m_dtTable.Rows[0]["farm_check"].ToString();
                        switch (farmCheck)
                        {
                            case "001":
                                this.radFarm.IsChecked = new bool?(true);
                                break;
                            case "002":
                                this.radCorp.IsChecked = new bool?(true);
                                break;
                            default:
                                this.radNone.IsChecked = new bool?(true);
                                break;
                        }
                        // Farm_no's visibility is not set in this case. radFarm_check_Checked
                        // shows it only when the checked sender is named radFarm.
                        this.txtFarm_no.Text = this.m_dtTable.Rows[0]["farm_no"].ToString();
                        break;
                }
            }       

        }

        private void radOptEgg_Checked(object sender, RoutedEventArgs e)
        {
            this.selectAnimalTrace(this.radOptEgg.Tag.ToString());
        }

        /// <summary>
        /// One handler serves the farm choice radios. A sender named radFarm shows and enables the
        /// farm number box; any other sender hides and disables it.
        /// </summary>
        private void radFarm_check_Checked(object sender, RoutedEventArgs e)
        {
            if (((RadioButton)sender).Name.Equals("radFarm"))
            {
                this.Farm_no.Visibility = Visibility.Visible;
                this.txtFarm_no.IsEnabled = true;
            }
            else
            {
                this.Farm_no.Visibility = Visibility.Hidden;
                this.txtFarm_no.IsEnabled = false;
            }
        }

        /// <summary>
        /// Opens the edit-log window for this customer's Code through the main window. When the row
        /// has a non-empty code, it passes that code and the company name as the result.
        /// </summary>
        private void btnCustEditLog_Click(object sender, RoutedEventArgs e)
        {
            MdiChildCommon logWindow = ((MainWindow)Application.Current.MainWindow).MdiChildShow(new CustEditLogWindow(this.Code));
            // The Rows.Count check comes before Rows[0] so an empty table skips SetResult. The
            // code text must parse as an integer.
            if (this.m_dtTable.Rows.Count > 0 && !(this.m_dtTable.Rows[0]["code"].ToString() == ""))
                ((CustEditLogWindow)(object)logWindow).SetResult(int.Parse(this.m_dtTable.Rows[0]["code"].ToString()), this.m_dtTable.Rows[0]["comp_name"].ToString());
            // This window closes after the log window is shown, whether or not a result was
            // passed.
            this.Close();
        }
    }
}
